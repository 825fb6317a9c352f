/*
 * Picks which of the other ad templates shows an ad. At init it marks itself ready for both show
 * states and gathers the XTemplateInAdBase templates that FindTemplates returns, leaving out any
 * with its own name. On show it asks Server for Url. A successful JSON reply naming a provider
 * sends that name to RunAction. A successful reply with no name posts the provider names back,
 * then uses the first provider's name. Any failure goes through OnShowError, which calls RunAction
 * with an empty name, and RunAction shows a ready provider or falls back to OnUnavailable or an
 * unready provider.
 */
namespace Alvonor.Templates
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Core;
    using Core.Linq;

    using Newtonsoft.Json;

    using UnityEngine;

    [XType("In.Ad.Flow")]
    public class XTemplateInAdFlow : XTemplateInAdBase
    {
        /// <summary>
        /// Shape of the server's JSON reply; fields absent from the body keep these defaults, so a
        /// missing AdsName stays an empty string.
        /// </summary>
        private class ModelResponse
        {
            public bool Success;

            public string Message = string.Empty;

            public string AdsName = string.Empty;
        }

        [XProperty]
        public string Url { get; set; }

        [XProperty(isRequired: true)]
        public XTemplateInServer Server { get; set; }

        /// <summary>
        /// Providers in the order FindTemplates returned them; filled by InitActions and then
        /// reused, and RunAction's fallbacks start from the first entry.
        /// </summary>
        private List<XTemplateInAdBase> mProviders = new List<XTemplateInAdBase>();

        protected override bool OnInit()
        {
            // Both states are reported ready at once without asking any provider; provider
            // readiness is only checked later, in RunAction.
            OnReady(ShowState.Skippable, true);
            OnReady(ShowState.Rewardable, true);

            InitActions();

            return true;
        }

        private void InitActions()
        {
            // A missing Server is only logged here; OnInit still returns true and OnShow handles
            // the null case.
            if (Server == null)
            {
                OnInitError("XTemplateInServer template is not specified in config");
            }

            // The list is built only while it is empty, so a repeated init keeps the providers
            // found the first time.
            if (!mProviders.Any())
            {
                // Filtering by name keeps this template out of its own list, and also drops any
                // other template that shares its name.
                mProviders = this
                    .FindTemplates<XTemplateInAdBase>()
                    .Where(p => p.name != name)
                    .ToList();

                // Every gathered provider gets IsEnabled set to true, whatever its configured
                // value.
                mProviders.ForEach(p => p.IsEnabled = true);
            }
        }

        protected override bool OnShow(ShowState state)
        {
            // With no Server the flow goes straight to RunAction's fallback with an empty name.
            if (Server == null)
            {
                OnShowError(string.Empty, state);
            }
            else
            {
                Server.Get(Url,
                    (WWW www) =>
                    {
                        // A null or malformed body throws and an empty one gives null; either way
                        // OnShowError runs.
                        ModelResponse dserObject;
                        try
                        {
                            dserObject = JsonConvert.DeserializeObject<ModelResponse>(www.text);
                        }
                        catch (Exception exception)
                        {
                            OnShowError(exception.Message, state);
                            return;
                        }
                        // Only a parsed reply with Success true goes on; Success false, like a
                        // null reply, falls back through OnShowError with an empty message.
                        if (dserObject != null && dserObject.Success)
                        {
                            if (!dserObject.AdsName.IsNullOrEmpty())
                            {
                                RunAction(dserObject.AdsName, state);
                            }
                            else
                            {
                                // The names are posted as a JSON array to the same Url; the reply
                                // body is not read, and the first provider's name is used on
                                // success.
                                Server.Post(Url,
                                    GetProvidersNames(),
                                    (WWW w) =>
                                    {
                                        RunAction(mProviders.FirstOrDefault().name, state);
                                    },
                                    (string err) =>
                                    {
                                        OnShowError(err, state);
                                    });
                            }
                        }
                        else
                        {
                            OnShowError(string.Empty, state);
                        }
                    },
                    (string err) =>
                    {
                        OnShowError(err, state);
                    });
            }

            // Returns true as soon as the request is sent; the provider is chosen later, in the
            // callbacks.
            return true;
        }

        protected override void OnDestroy()
        {
        }

        /// <summary>
        /// The named provider is matched by exact, case-sensitive name, and the first match wins if
        /// names repeat.
        /// </summary>
        private void RunAction(string newProviderName, ShowState state)
        {
            XTemplateInAdBase newProvider = mProviders
                .Where(p => p.name == newProviderName)
                .FirstOrDefault();

            if (newProvider != null)
            {
                // i is the named provider's index; the list is passed to Shift with -i and the
                // result is walked in order, showing the first provider whose IsReady is true for
                // this state.
                int i = mProviders.IndexOf(newProvider);
                IEnumerable<XTemplateInAdBase> shifted = mProviders.Shift(-i);
                foreach (XTemplateInAdBase p in shifted)
                {
                    if (p.IsReady(state))
                    {
                        p.Show(state);
                        return;
                    }
                }

                // When no provider is ready, an OnUnavailable handler takes precedence; without
                // one the named provider is shown even though it reported not ready.
                if (OnUnavailable != null)
                {
                    OnUnavailable();
                }
                else
                {
                    newProvider.Show(state);
                }
            }
            else
            {
                // An unknown or empty name walks the list from the start, so error paths end with
                // the first ready provider in list order.
                foreach (XTemplateInAdBase p in mProviders)
                {
                    if (p.IsReady(state))
                    {
                        p.Show(state);
                        return;
                    }
                }

                if (OnUnavailable != null)
                {
                    OnUnavailable();
                }
                else
                {
                    mProviders.FirstOrDefault().Show(state);
                }
            }
        }

        /// <summary>
        /// Builds the POST body: names serialized as a JSON array such as ["A","B"] and encoded as
        /// ASCII, so any non-ASCII character in a name is sent as '?'.
        /// </summary>
        private byte[] GetProvidersNames()
        {
            List<string> list = mProviders
                .Select(a => a.name)
                .ToList();

            string json = JsonConvert.SerializeObject(list);

            return Encoding.ASCII.GetBytes(json.ToCharArray());
        }

        /// <summary>
        /// Logs the error and falls back to RunAction with an empty name, which tries the providers
        /// from the start of the list.
        /// </summary>
        private void OnShowError(string error, ShowState state)
        {
            XLog.OutError("[TEMPLATE] [IN] [AD] [FLOW]  XTemplateInAdFlow.OnShowError(..) - error is found: {0}!", error);
            RunAction(string.Empty, state);
        }

        private void OnInitError(string error)
        {
            XLog.OutError("[TEMPLATE] [IN] [AD] [FLOW]  XTemplateInAdFlow.OnInitError(..) - error is found: {0}!", error);
        }
    }
}
