/*
 * Acts as the entry point of the template tree: on Start it records itself as the static Instance,
 * parses the Configuration XML text and runs the child phases Build, Bind, Setup, Load and Start
 * in that fixed order, each phase running only after the previous one finishes.
 */
using UnityEngine;
using Alvonor.Core;

namespace Alvonor.Templates
{
	public class XTemplateRoot : XTemplateBase
	{
		public TextAsset Configuration;

		private static XTemplateBase mIntance;

		private void Start()
		{
			XLog.Out("[TEMPLATE] XTemplateRoot.Start(...): Enter ");

			mIntance = this;

			XParserXml configuration = new XParserXml();
			configuration.Load(Configuration.text);
			BuildChildren(configuration.Root);
			BindChildren();
			SetupChildren();
			LoadChildren();
			StartChildren();

			XLog.Out("[TEMPLATE] XTemplateRoot.Start(...): Exit ");
		}

		/// <summary>
		/// Null until a root's Start has run; if several roots start, the last one wins.
		/// </summary>
		public static XTemplateBase Instance {
			get { return mIntance; }
		}
	}
}
