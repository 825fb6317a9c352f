/*
 * Converts string values from template markup into the type a target member asks for. Each value
 * first goes to an inner binder of type TBinder; only when that returns null does this class try
 * its own conversions. It handles plain strings and booleans, expressions built with the owning
 * template as context, and parameters, storages and templates looked up by name. After that it
 * tries types XCast can parse, and anything else through XSerializer. Every failed conversion is
 * logged and yields null.
 */
namespace Alvonor.Templates
{
    using System;
    using Alvonor.Core;

    public class XBinderTemplate<TBinder> : XIBinder where TBinder : XIBinder, new()
    {
        /// <summary>
        /// A new TBinder is created for each instance; the template is kept only as the context
        /// passed to XExpression.Create.
        /// </summary>
        public XBinderTemplate(XTemplateBase template)
        {
            mBinder = new TBinder();
            mTemplate = template;
        }

        public System.Object Bind(System.Object obj, System.Type toType)
        {
            // Null input, a null target type or a non-string value all return null without
            // logging, and the inner binder is never consulted for them.
            if(obj == null)
                return null;
            if(toType == null)
                return null;
            if(!(obj is System.String))
                return null;

            // Bind object with one of base type:
            var o = mBinder.Bind(obj, toType);
            // The inner binder takes precedence: a non-null result there skips every string rule
            // below.
            if(o != null)
                return o;
            
            var s = obj as System.String;

            // One of base types - string:
            if(toType == typeof(System.String)) 
                return s;

            // One of base types - bool:
            if(toType == typeof(System.Boolean)) 
                return s.AsBoolean();

            // One of base types - XIExpression:
            if(toType == typeof(XIExpression))
                return XExpression.Create(mTemplate, s);

            // One of base types - XIParameter:
            if(toType == typeof(XIParameter)) {
                // The lookup goes through XTemplateRoot.Instance, not through mTemplate, so where
                // the binding template sits in the tree does not affect which parameter is found.
                var parameter = XTemplateRoot.Instance.FindTemplate<XIParameter>(s, XFindTemplateDirection.Default);
                if(parameter == null)
                    XLog.OutError("[TEMPLATE] XBinderTemplate.TryToConvert(...) - Not possible to find XTemplateParameter with the following name '{0}'!", s);
                return parameter;
            }

            // One of base types - XIStorage:
            if(toType == typeof(XIStorage)) {
                var storage = XTemplateRoot.Instance.FindTemplate<XIStorage>(s, XFindTemplateDirection.Default);
                if(storage == null)
                    XLog.OutError("[TEMPLATE] XBinderTemplate.TryToConvert(...) - Not possible to find XTemplateStorage with the following name '{0}'!", s);
                return storage;
            }

            // One of base types - XTemplateBase:
            if(typeof(XTemplateBase).IsAssignableFrom(toType)) {
                // This matches any type derived from XTemplateBase; the found template is passed
                // through CastConvertTo with the requested type before the null check.
                var template = XObject.CastConvertTo(XTemplateRoot.Instance.FindTemplate<XTemplateBase>(s, XFindTemplateDirection.Default), toType);
                if(template == null)
                    XLog.OutError("[TEMPLATE] XBinderTemplate.TryToConvert(...) - Not possible to find XTemplateBase with the following name '{0}'!", s);
                return template;
            }

            // One of base types - XCast based types
            if(XCast.CanCastParse(obj.GetType(), toType)) {
                var cast = XCast.CastParse(s, toType);
                if(cast == null)
                    XLog.OutError("[TEMPLATE] XBinderTemplate.TryToConvert(..) - Not possible to process Value '{0}' by XCast.CastParse(..) method!", obj);
                return cast;
            }

            // Other believable types:
            var deserialized = XSerializer.Deserialize(s);
            if(deserialized == null)
                XLog.OutError("[TEMPLATE] XBinderTemplate.TryToConvert(...) - Not possible to process Value '{0}' by XSerializer.Deserialize() method!", obj);
            return deserialized;
        }

        private XIBinder mBinder;
        private XTemplateBase mTemplate;
    }
}
