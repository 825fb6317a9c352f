/*
 * Describes one file asset and loads it on demand as an animation, texture, audio clip or text
 * asset, picked by its extension. Setting File parses the extension into Type and stores the path
 * without its extension as the name handed to UTLoader. Each instance with a known type is
 * recorded by its template name in a static dictionary shared by all instances, so FindResource
 * can look it up from anywhere. The As* accessors call UpdateChache, which loads the asset only on
 * the first access and keeps it.
 */
namespace Alvonor.Templates
{
    using System.Collections.Generic;
    using Core;
    using UnityEngine;

    [XType("Ut.Resource")]
    public class XTemplateUtResource : XTemplateBase
    {
        public enum ResourceType
        {
            Unknown,
            Animation,
            Texture,
            Audio,
            Text
        }


        [XProperty]
        public string File
        {
            get { return mFile; }
            set { ParseFile(value); }
        }

        /// <summary>
        /// Unknown until File is set to a name with a supported extension.
        /// </summary>
        public ResourceType Type {get; private set;}


        public AnimationClip AsAnimation
        {
            // Only the accessor that matches Type returns an asset; the other three stay null.
            get { UpdateChache(); return mAnimation; }
        }

        public Texture2D AsTexture
        {
            get { UpdateChache(); return mTexture; }
        }

        public AudioClip AsAudio
        {
            get { UpdateChache(); return mAudio; }
        }

        public TextAsset AsText
        {
            get { UpdateChache(); return mText; }
        }


        private string mFile;
        private string mResourceFile;

        /// <summary>
        /// Set once a load has run, so later accessor calls reuse the loaded asset instead of
        /// loading again.
        /// </summary>
        private bool mIsUpdated;

        private AnimationClip mAnimation;
        private Texture2D mTexture;
        private AudioClip mAudio;
        private TextAsset mText;


        #region CACHE

        /// <summary>
        /// Keyed by template name and shared by every instance; a later resource with the same name
        /// replaces the earlier entry.
        /// </summary>
        private static Dictionary<string, XTemplateUtResource> mResourceCache = new Dictionary<string, XTemplateUtResource>();

        #endregion CACHE


        /// <summary>
        /// Returns null for a name no resource has registered.
        /// </summary>
        public static XTemplateUtResource FindResource(string name)
        {
            if (mResourceCache.ContainsKey(name))
            {
                return mResourceCache[name];
            }
            return null;
        }

        private void ParseFile(string file)
        {
            Type = ParseResourceType(file, out this.mResourceFile );
            // On an unsupported file mFile keeps its old value and nothing is cached, but Type is
            // still set to Unknown.
            if (Type != ResourceType.Unknown)
            {
                mFile = file;
                mResourceCache[name] = this;
            }
            else
            {
                XLog.OutError("[TEMPLATE] XTemplateUtResource.ParseFile(..) - not possible to determine resource type of the file '{0}'!", file);
            }
        }

        private ResourceType ParseResourceType(string file, out string resourceFileName)
        {
            if (file.Contains('.'))
            {
                var extn = file.Split(new string[]{ "." }, System.StringSplitOptions.RemoveEmptyEntries);
                // Example: "ui/bg.png" splits into two parts and gives "ui/bg"; "fx.hit.ogg"
                // splits into three parts, so ".ogg" is removed from the whole name, giving
                // "fx.hit".
                resourceFileName = extn.Length == 2 ? extn.First() : file.Replace("." + extn.Last(), string.Empty);

                // The compare is case-sensitive, so "PNG" is not matched and yields Unknown.
                switch (extn.Last())
                {
                    case "jpg": return ResourceType.Texture;
                    case "bmp": return ResourceType.Texture;
                    case "png": return ResourceType.Texture;
                    case "dds": return ResourceType.Texture;
                    case "tga": return ResourceType.Texture;
                    case "psd": return ResourceType.Texture;
                    case "anim": return ResourceType.Animation;
                    case "mp3": return ResourceType.Audio;
                    case "ogg": return ResourceType.Audio;
                    case "wav": return ResourceType.Audio;
                    case "txt": return ResourceType.Text;
                    default: XLog.OutError("[TEMPLATE] XTemplateUtResource - unsupported resource extension {0} of the resource {1}", extn.Last(), name);
                        return ResourceType.Unknown;
                }
            }
            else
            {
                // A name without any dot leaves an empty resource name.
                XLog.OutError("[TEMPLATE] XTemplateUtResource - incorrect resource extension {0} of the resource {1}", file, name);
                resourceFileName = string.Empty;
                return ResourceType.Unknown;
            }
        }

        /// <summary>
        /// With Type Unknown no case runs, mIsUpdated stays false, and every accessor returns null.
        /// </summary>
        private void UpdateChache()
        {
            if (mIsUpdated) return;

            switch (Type)
            {
                case ResourceType.Animation: { this.mAnimation = UTLoader.Load<AnimationClip>(mResourceFile); mIsUpdated = true; } break;
                case ResourceType.Texture: { this.mTexture = UTLoader.Load<Texture2D>(this.mResourceFile); mIsUpdated = true; } break;
                case ResourceType.Audio: { this.mAudio = UTLoader.Load<AudioClip>(this.mResourceFile); mIsUpdated = true; } break;
                case ResourceType.Text: { this.mText = UTLoader.Load<TextAsset>(this.mResourceFile); mIsUpdated = true; } break;
            }
        }
    }
}
