/*
 * A carousel of other games. A raw image shows the current game's picture, a text shows its name,
 * and next and previous buttons step through the list held by a TemplateUtMoreGames template.
 * Setup finds each part as a child first, else by attribute, else by this name plus a suffix, and
 * hooks the image click and both buttons to its handlers. When shown, it waits for the list,
 * selects the last entry and prefetches the pictures on either side. Clicking the image opens the
 * current game's URL.
 */
using App42.Integration.Unity;
using UnityEngine;
using UnityEngine.UI;
using Alvonor.Core;

public class TemplateUiMoreGames : TemplateUiMenu
{
	private TemplateUiRawImage mRawImage;

	private TemplateUiText mText;

	private TemplateUiMoreGamesButton next;

	private TemplateUiMoreGamesButton previous;

	private TemplateUtMoreGames mMoreGamesData;

	private int currentIdx;
	
	/// <summary>
	/// Count cached from the last load; it stays 0 until then, which blocks button and image
	/// clicks.
	/// </summary>
	private int length;

	// Use this for initialization
	public override void OnSetup(UTXmlParser.Tag tag)
	{

		base.OnSetup(tag);

		this.mRawImage  = GetChildTemplate<TemplateUiRawImage>();
		if (mRawImage ==null)
		{
			UTXmlParser.Attribute imageAttr = base.Tag.FindAttribute("image");

			if (imageAttr != null)
			{
				this.mRawImage =  TemplateRoot.Instance.FindTemplate<TemplateUiRawImage>(imageAttr.Value);
			}
			else
			{ 
				mRawImage  = TemplateRoot.Instance.FindTemplate<TemplateUiRawImage>(this.name + ".image");
			}
		}


		if (this.mRawImage!=null)
		{
			this.mRawImage.OnClick += new System.Action( OnClickImage );
		}
		 
		
		mText  = GetChildTemplate<TemplateUiText>();
		if (mText ==null)
		{
			UTXmlParser.Attribute textAttr = base.Tag.FindAttribute("text");
			
			if (textAttr != null)
			{
				this.mText  = TemplateRoot.Instance.FindTemplate<TemplateUiText>(textAttr.Value);
			}
			else
			{ 
				mText  = TemplateRoot.Instance.FindTemplate<TemplateUiText>(this.name + ".text");
			}
		}


		UTXmlParser.Attribute nextAttr = base.Tag.FindAttribute("next");
		
		UTXmlParser.Attribute previousAttr = base.Tag.FindAttribute("previous");
		
		// Unlike the image and text, the buttons are looked up only among children, by the
		// attribute's name or by this name plus ".next" or ".previous".
		if (nextAttr != null)
		{
			this.next = GetChildTemplate<TemplateUiMoreGamesButton>(nextAttr.Value);
		}
		else
		{ 
			
			next = GetChildTemplate<TemplateUiMoreGamesButton>(this.name + ".next");
			
		}
		 
			
		if (this.next!=null)
		{
			this.next.onButtonClick += new System.Action<bool> ( OnButtonClick );
		}

		if (previousAttr != null)
		{
			this.previous = GetChildTemplate<TemplateUiMoreGamesButton>(previousAttr.Value);
		}
		else
		{ 
			
			previous = GetChildTemplate<TemplateUiMoreGamesButton>(this.name + ".previous");
			
		}
		 
		
		if (this.previous!=null)
		{
			this.previous.onButtonClick += new System.Action<bool> ( OnButtonClick );
		}

		UTXmlParser.Attribute moreGames = base.Tag.FindAttribute("moreGames");
		
		if (moreGames != null)
		{
			// Only the presence of "moreGames" is checked; its value is not used, and FindTemplate
			// is called without a name.
			this.mMoreGamesData = TemplateRoot.Instance.FindTemplate<TemplateUtMoreGames>();
			
		}
		else
		{ 
			XLog.OutError("Does not set attirbute 'moreGames' in " + this.name);
		}

	}


	public override void OnShown ()
	{
		StartCoroutine(ShowWhenLoaded());
	}

	// The list may still be on its way (or its request failed and the next Ut.Get.Version()
	// asks again): it is shown once it has come.
	private System.Collections.IEnumerator ShowWhenLoaded ()
	{
		while (!mMoreGamesData.IsGamesVersionLoaded)
			yield return null;

		// more games list updates at each scene loaded so dirty 
		this.length = mMoreGamesData.GamesVersion.Collection.Count;

		// With no network the list is loaded but nothing is selected, so the image and name stay
		// as they were.
		if (length>0 && Application.internetReachability!=NetworkReachability.NotReachable){
			SelectItem(length-1);
		}
		else
		{
			
		}
		  
	}

	private void SetTexture(Texture2D tex2D)
	{
		if (mRawImage!=null){

			mRawImage.SetTexture2D(tex2D);
		}
	}

	private void SetGameName(string gameName)
	{
		if (mText!=null){

			mText.Value= gameName;
		}
	}

	private void SelectItem (int idx)
	{
		// Wraps any index into range. Example with length 4: 4 becomes 0, while -1 stays -1 under
		// % and is then mapped to 3.
		idx = idx % length;
		idx = (idx<0)? length-1:idx;

		currentIdx = idx;

		SetGameName( mMoreGamesData.GamesVersion.Collection[currentIdx].GameName);
		SetTexture( mMoreGamesData.GamesVersion.Collection[currentIdx].GetImage (ImageDownloaded) );

		int nextIdx = (currentIdx + 1)% length ; 
		int previosIdx =(currentIdx - 1 <0)? length -1 : currentIdx - 1 ; 

		mMoreGamesData.GamesVersion.Collection[nextIdx].DownloadTexture2D ();
		mMoreGamesData.GamesVersion.Collection[previosIdx].DownloadTexture2D ();

}

	private void ImageDownloaded (Texture2D tex2D, string id )
	{
		// A download may finish after the user has moved on, so its texture is used only if the id
		// still matches the selected game.
		if ( id.CompareTo( mMoreGamesData.GamesVersion.Collection[currentIdx].GameId )== 0){

			mRawImage.SetTexture2D(tex2D);
		}
	}

	public void OnButtonClick (bool next)
	{

		if (length>0){

			SelectItem(currentIdx + ( next? 1:-1 ) );

		}

  }

	private void OnClickImage ()
	{
		// As in OnButtonClick, an empty list has no game to open.
		if (length>0){

			Application.OpenURL  ( mMoreGamesData.GamesVersion.Collection[currentIdx].GameUrl );
		}
	}

}
