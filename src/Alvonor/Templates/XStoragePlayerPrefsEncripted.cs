namespace Alvonor.Templates
{
    using Alvonor.Core;
    using UnityEngine;
	using XTSelector = System.Func<Alvonor.Core.XSupercharge>;
		
	[XType("PlayerPrefsEncripted")]		
	public partial class XStoragePlayerPrefsEncripted : MonoBehaviour, XIStorage
	{
	}
}
