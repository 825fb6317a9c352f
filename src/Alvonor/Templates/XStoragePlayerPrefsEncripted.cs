namespace Alvonor.Templates
{
    using Alvonor.Core;
    using UnityEngine;
		
	[XType("PlayerPrefsEncripted")]		
	public partial class XStoragePlayerPrefsEncripted : MonoBehaviour, XIStorage
	{
	}
}
