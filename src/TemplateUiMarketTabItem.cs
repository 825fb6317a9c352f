using App42.Integration.Unity;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using App42.Integration;
using Alvonor.Core;

/// <summary>
/// template_uimarkettabitem - implementation of itam on tab  market
/// </summary>
public class TemplateUiMarketTabItem : TemplateBase
{
	private TemplateInMarket store;				// reference to main conroller of market
	private TemplateUiMarketTabItemBuy buyButton; // reference to button buy , need to disable when we already bought this item( in template asseibe  TemplateUiMarketBuyButton)

	private TemplateUiButton selectButton;
	
	private TemplateUtParameter  itemBoughtParameter; // if  we bought this item set value true  

	private Dictionary<string, TemplateUiMarketTabItemPrice> prices;	// list of all prices ( it is need for control cash )

	private Dictionary<string, TemplateUiMarketTabItemDependency> dependencies; // list all dependencies of this item's usage ( anouther items or level or etc)

	private TemplateUiText mDescription; // description of item 

	private TemplateUtResource spriteIcon;

	private int spriteAtlasId;

	private Sprite sprite; // texture of item to buy ( for example latters)

	private bool hasSprite;

	private string iOsSKU;

	private string googlePlaySKU; // id of item purchase

	private bool isInAppPurchase; // want to buy item in purchase or not 

	// script which has to executed after bought item

	private IExpression onBought; 

	//description on button more( try it out lvl) 

	private string moreDescription;

	//description 

	private string description;

	public TemplateInMarket Store
	{
		get
		{
			return this.store;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="TemplateUiMarketTabItem"/> has sprite.
	/// </summary>
	/// <value><c>true</c> if has sprite; otherwise, <c>false</c>.</value>
	public bool HasSprite
	{
		get
		{
			return this.hasSprite;
		}
	}

	public Sprite SpriteIcon
	{
		get
		{
			if (hasSprite)
			{
				return this.sprite;
			}
			return null;
		}
	}

	public string iOs_SKU
	{
		get
		{
			return this.iOsSKU;
		}
	}

	public string GooglePlay_SKU
	{
		get
		{
			return this.googlePlaySKU;
		}
	}

	public bool IsInAppPurchase
	{
		get
		{
			return this.isInAppPurchase;
		}
	}

	public string MoreDescription
	{
		get
		{
			if (moreDescription!=null)
			{
				return this.moreDescription;
			}
			return string.Empty;
		}
	}

	public string Description
	{
		get
		{
			if (description!=null)
			{
				return this.description;
			}
			return string.Empty;
		}
	}

	public TemplateUiMarketTabItem()
	{ 
	
	}

    public override void OnSetup(UTXmlParser.Tag tag)
    {
		// The attribute is read from base.Tag rather than the tag argument.
		UTXmlParser.Attribute gooleSKU = base.Tag.FindAttribute("googleSKU");
		if (gooleSKU != null)
		{
			this.googlePlaySKU = gooleSKU.Value.ToString();
		}

		// isInAppPurchase is forced to true for every item, so CanBuy never checks prices and Buy
		// always goes through the store with the Google Play SKU.
		isInAppPurchase = true;

		UTXmlParser.Attribute onbought =base.Tag.FindAttribute("onbought");
		if (onbought!=null)
		{
			this.onBought = Expression.Create(this, onbought.Value.ToString());
		}

		UTXmlParser.Attribute selectButton =base.Tag.FindAttribute("selectButton");
		if (selectButton!=null)
		{
			this.selectButton= TemplateRoot.Instance.FindTemplate<TemplateUiButton>(selectButton.Value);
		}

		UTXmlParser.Attribute itemParameter =base.Tag.FindAttribute("itemParameter");
		if (itemParameter!=null)
		{
			this.itemBoughtParameter= TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(itemParameter.Value);
		}

		UTXmlParser.Attribute moreDescr =base.Tag.FindAttribute("moreDescription");
		if (moreDescr!=null)
		{
			this.moreDescription = moreDescr.Value.ToString();
		}

		UTXmlParser.Attribute description =base.Tag.FindAttribute("description");
		if (description!=null)
		{
			this.description = description.Value.ToString();
		}

        UTXmlParser.Attribute templateBuyButtonBinAttr = base.Tag.FindAttribute("buyButton"); 
        if (templateBuyButtonBinAttr != null)
        {
            this.buyButton = TemplateRoot.Instance.FindTemplate<TemplateUiMarketTabItemBuy>(templateBuyButtonBinAttr.Value);
        }
        else
        {
            // Without a buyButton attribute the button is looked up by convention as "<item
            // name>.buy".
            this.buyButton = TemplateRoot.Instance.FindTemplate<TemplateUiMarketTabItemBuy>(base.name + ".buy");
        }

        UTXmlParser.Attribute descAttr = base.Tag.FindAttribute("descpritionUiText");
        if (descAttr != null)
        {
            this.mDescription = this.GetChildTemplate<TemplateUiText>(descAttr.Value);
        }
        else
        {
            // Without a descpritionUiText attribute the description text is the child named "<item
            // name>.desc".
            this.mDescription = this.GetChildTemplate<TemplateUiText>(base.name + ".desc");
        }
		// if purchase
		if (this.itemBoughtParameter != null && this.itemBoughtParameter.ValueAsBoolean && this.buyButton!=null)
		{
			this.buyButton.gameObject.SetActive(false);
		}

		UTXmlParser.Attribute spriteIcon = base.Tag.FindAttribute("sprite" );
		if (spriteIcon!=null){
			 
			this.spriteIcon = TemplateUtResource.FindResource(spriteIcon.Value);

		}

		UTXmlParser.Attribute spriteAttr = base.Tag.FindAttribute("spriteId");
		if (spriteAttr!=null)
			spriteAtlasId = spriteAttr.Value.AsInteger().Value;
		else
			spriteAtlasId=0;
		
		if (this.spriteIcon!=null)
		{
			// hasSprite is set only when the sprite resource was found.
			this.sprite = this.spriteIcon.AsSprite[spriteAtlasId];
			this.hasSprite = true;
		}
		
    }
	 
	public override void OnStart ()
	{

		IEnumerable<TemplateUiMarketTabItemPrice> tempPrices= this.FindAllTemplates<TemplateUiMarketTabItemPrice>();

		// prepare it's prices && dependencies
		prices = new Dictionary <string, TemplateUiMarketTabItemPrice>();

		// need precalc ids before use
		foreach (TemplateUiMarketTabItemPrice price in tempPrices) {

			// Keys are the item name plus the parameter name, so two prices on the same parameter
			// collide and Dictionary.Add throws.
			price.ParameterId= this.name + price.Parameter.Name;
			prices.Add(price.ParameterId, price);
				
		}

		dependencies = new Dictionary <string, TemplateUiMarketTabItemDependency>();
		IEnumerable<TemplateUiMarketTabItemDependency> tempDependencies = this.FindAllTemplates<TemplateUiMarketTabItemDependency>();

		foreach (TemplateUiMarketTabItemDependency dependency in tempDependencies) {
			
			// Same key rule as prices; a duplicate dependency parameter on one item throws.
			dependency.ParameterId = this.name + dependency.Parameter.Name;
			dependencies.Add(dependency.ParameterId, dependency);
			
		}

		SetDescription (this.Description);
	}

	public void SetDescription (string setString)
	{
		if (mDescription!=null)
			mDescription.Value= setString;
	}



    /// <summary>
    /// Sets the store contorller
    /// </summary>
    /// <param name="setStore">Set store.</param>
    public void SetStore(TemplateInMarket setStore)
    {
        this.store = setStore;
    }

    public void SetInterActiveBuyButton(bool interactable)
    {
        if (this.buyButton != null)
        {
            this.buyButton.SetInterActive(interactable); 
        }
    }


    /// <summary>
    /// Every price must be affordable and every dependency met; with no prices and no dependencies
    /// the item is always buyable.
    /// </summary>
    public bool CanBuy()
    {
		if (!this.isInAppPurchase){

			foreach (TemplateUiMarketTabItemPrice price in prices.Values) {

				if (!price.CheckPrice())
				{
					return false;
				}
			}		
		}

		foreach (TemplateUiMarketTabItemDependency dependency in dependencies.Values) {

			if (!dependency.CheckDependency()){

				return false;
			}
		}
		
		return true;
    }

    public void Buy()
    {
		XLog.Out("is in app + " + isInAppPurchase);

		if(!isInAppPurchase )
		{
			// All prices are deducted without checking them again, so callers check CanBuy first.
			foreach (TemplateUiMarketTabItemPrice price in prices.Values) {

				price.Buy();
				 
			}

			this.onBought.Execute();
			if(this.itemBoughtParameter!=null)
				itemBoughtParameter.Value= true;
		}
		else
		{
			store.BuyInApp(this.googlePlaySKU);
		}
      
    }

	public void HandleOnPurchaseSucceded(string sku)
	{
		// Only the purchase whose SKU matches this item runs its script; the bought parameter is
		// not set on this path.
		if (sku.CompareTo(this.googlePlaySKU)==0)
		{
			this.onBought.Execute();
		}
	}

	public void CheckSelectButton ()
	{
		// The select button is only enabled, never disabled, here.
		if (selectButton!=null && this.itemBoughtParameter!=null &&  itemBoughtParameter.ValueAsBoolean)
		{
			selectButton.SetInterActive(true);
		}
	}

}
