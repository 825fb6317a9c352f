/*
 * Runs web requests as coroutines on the last set-up instance, which is kept in a static field,
 * and passes the response text or downloaded texture to a callback. Request logs an error and does
 * nothing when no instance has been set up.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using Alvonor.Core;

namespace UTXmlParser
{
    public class TemplateUtRestApi : TemplateBase
    {
        private static TemplateUtRestApi instance;

        public TemplateUtRestApi()
        {

        }

        public override void OnSetup(Tag tag)
        {
            base.OnSetup(tag);
            // The most recent setup wins.
            instance = this;
        }

        public static void Request(string request, Action<string> onResponse)
        {
            if (instance != null)
            {
                instance.StartCoroutine(RequestEnumerator(request, onResponse));
            }
            else
            {
                XLog.OutError("Set in config  ut.restApi before u call ut.more.games or ut.storage = Storage.Balance");
            }
        }

        private static IEnumerator RequestEnumerator(string request, Action<string> onResponse)
        {
            WWW www = new WWW(request);
            // Yielding the WWW resumes the coroutine once the download has finished.
            yield return www;
            // A failed request is not answered, so nothing is cached from it and the next call asks
            // again.
            if (string.IsNullOrEmpty(www.error))
                onResponse(www.text);
        }

        public static void DownloadImage(string url, Action<Texture2D> onTextureDownload)
        {
            // Needs OnSetup to have run on some instance first.
            instance.StartCoroutine(DownloadingImage(url, onTextureDownload));
        }

        static IEnumerator DownloadingImage(string url, Action<Texture2D> onTextureDownload)
        {
            WWW www = new WWW(url);
            yield return www;
            XLog.Out(www.text);
            // A body that starts with an HTML doctype is treated as a page and not an image, so
            // the callback is not called.
            if (!www.text.StartsWith("<!DOCTYPE html>") && !www.text.StartsWith("<!DOCTYPE HTML"))
            {
                onTextureDownload(www.texture);
            }
        }
    }
}
