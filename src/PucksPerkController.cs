/*
 * Keeps three perk counters (bounce, multiply, destroyer), mirrors each into a template parameter,
 * and applies the chosen perk to the pucks found under the puck pool. Init must run first, because
 * the Call methods write to the parameter references it looks up. Each Call method either goes to
 * CallShop when the stock is empty or spends one perk and then stamps the matching PerkState on
 * every active puck. The Buy methods change only the counters. The parameters pick up the new
 * values on the next Call or Init.
 */
using UnityEngine;

public class PucksPerkController : MimelixMonoBehaviour {
	/// <summary>
	/// Set in Awake, so the last instance to wake is the one reached through Instance.
	/// </summary>
	public static PucksPerkController Instance;

	[Header("Perks Count")]
	public int CountOfDestroyerPerk;
	public int CountOfMultiplyPerk;
	public int CountOfBouncePerk;

	[Header("Bounce Materials")]
	public PhysicsMaterial2D BounceMaterial;
	public PhysicsMaterial2D SuperBounceMaterial;

	[Header("Config")]
	public string URLParamBounceCount = "Parameter.Gameplay.Perk.BounceCount";
	public string URLParamDestroyerCount = "Parameter.Gameplay.Perk.DestroyerCount";
	public string URLParamMultiplyCount = "Parameter.Gameplay.Perk.MultiplyCount";
	TemplateUtParameter ParamBouncePerk;
	TemplateUtParameter ParamDestroyerPerk;
	TemplateUtParameter ParamMultiplyPerk;

	private PuckGeneric[] pucks;
	public int MinCountOfPuxForDestroying = 2;

	#region Init
	/// <summary>
	/// Looks up each parameter by its configured path and seeds it with the counter value set in
	/// the Inspector.
	/// </summary>
	public void Init() { 
		ParamBouncePerk = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParamBounceCount);
		ParamBouncePerk.Value = CountOfBouncePerk;

		ParamDestroyerPerk = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParamDestroyerCount);
		ParamDestroyerPerk.Value = CountOfDestroyerPerk;

		ParamMultiplyPerk = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParamMultiplyCount);
		ParamMultiplyPerk.Value = CountOfMultiplyPerk;
	}
	#endregion

	#region CallPerk
	[ContextMenu("CallBouncePerk")]
	public void CallBouncePerk() {
		// Zero or a negative stock spends nothing and leaves the puck perks unchanged.
		if(CountOfBouncePerk <= 0) {
			CallShop();
			return;
		}

		CountOfBouncePerk--;
		ParamBouncePerk.Value = CountOfBouncePerk;

		GetPucks();
		SetPerkState(PerkState.Bounce);
	}

	[ContextMenu("CallMultiplyPerk")]
	public void CallMultiplyPerk(){
		if(CountOfMultiplyPerk <= 0) {
			CallShop();
			return;
		}

		CountOfMultiplyPerk--;
		ParamMultiplyPerk.Value = CountOfMultiplyPerk;

		GetPucks();
		SetPerkState(PerkState.Multiply);
	}

	[ContextMenu("CallDestroyerPerk")]
	public void CallDestroyerPerk() {
		if(CountOfDestroyerPerk <= 0) {
			CallShop();
			return;
		}

		CountOfDestroyerPerk--;
		ParamDestroyerPerk.Value = CountOfDestroyerPerk;

		GetPucks();
		SetPerkState(PerkState.Destroying);
	}

	[ContextMenu("ResetPerks")]
	public void ResetPerks() {
		GetPucks();
		SetPerkState(PerkState.None);
	}

	/// <summary>
	/// Sets None on every puck except the given one. That puck keeps its perk, and PerkWasUsed is
	/// left alone on all of them.
	/// </summary>
	public void ResetPerks(PuckGeneric puck) {
		GetPucks();
		SetPerkState(PerkState.None, puck);
	}
	#endregion CallPerk

	#region BuyPerk
	public void AddPerkDestroyer() {
		BuyPerkDestroyer(1);
	}

	public void AddPerkMultiply() {
		BuyPerkMultiply(1);
	}

	public void AddPerkBounce() {
		BuyPerkBounce(1);
	}

	/// <summary>
	/// The count is added as given, so a negative value lowers the stock.
	/// </summary>
	public void BuyPerkDestroyer(int count) {
		//Plus count of perk
		CountOfDestroyerPerk += count;
	}

	public void BuyPerkMultiply(int count) {
		//Plus count of perk
		CountOfMultiplyPerk += count;
	}

	public void BuyPerkBounce(int count) {
		//Plus count of perk
		CountOfBouncePerk += count;
	}
	#endregion BuyPerk

	#region MainPerkHandle
	private void CallShop() {
		Alvonor.Core.XLog.Out("Expression that call Shop into game");
	}

	private void GetPucks() {
		// GetComponentsInChildren skips inactive objects by default, so pooled pucks that are
		// switched off get no perk.
		pucks = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();
	}

	private void SetPerkState(PerkState state) {
		for(int i = 0; i < pucks.Length; i ++) {
			pucks[i].Perks = state;
			if(state == PerkState.None) {
				// Only a reset to None clears PerkWasUsed. Setting a perk keeps the earlier flag.
				pucks[i].PerkWasUsed = false;
			}
		}
	}

	private void SetPerkState(PerkState state, PuckGeneric exeption) {
		for(int i = 0; i < pucks.Length; i ++) {
			if(pucks[i] != exeption) {
				pucks[i].Perks = state;
			}
		}
	}
	#endregion MainPerkHandle

	void Awake() {
		Instance = this;
	}
}
