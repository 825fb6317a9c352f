/*
 * Describes one loadable asset named by a tag and registers it in a static cache keyed by the
 * object's name, so other templates can reach it through FindResource. The type comes from an
 * explicit type attribute, which knows only text and sprite, or else from the file extension,
 * which is also stripped to form the load path. Loading is lazy: the first As getter calls
 * UpdateChache, which loads only the asset matching Type, so the other getters return null.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Alvonor.Core;

namespace UTXmlParser
{
    public class TemplateUtResource : TemplateBase
    {
        public enum ResourceType
        {
            Unknown,
            Animation,
            Texture,
            Audio,
            Text,
            SpriteResource
        }

        /// <summary>
        /// Holds the load path. With an explicit type it is the file value as given; otherwise it
        /// has the extension removed.
        /// </summary>
        private string mResourceFile;
        /// <summary>
        /// Set once a known type has been loaded, even if the load returned null, so the load is
        /// never retried. Unknown never sets it.
        /// </summary>
        private bool mIsUpdated = false;

        private AnimationClip mAnimation;
        private Texture2D mTexture;
        private AudioClip mAudio;
        private TextAsset mText;
        private Sprite[] mSprite;

        public TemplateUtResource()
        {
        }

        /// <summary>
        /// Shared by all instances; a later setup with the same name replaces the earlier entry.
        /// Only tags with a file attribute get registered.
        /// </summary>
        static Dictionary<string, TemplateUtResource> mResourceCache = new Dictionary<string, TemplateUtResource>();

        public override void OnSetup(Tag tag)
        {
            Alvonor.Core.XLog.Out("IT IS START OF TemplateUtResource __________");
            Attribute attribute = Tag.FindAttribute("file");
            if (attribute != null)
            {
                Attribute attributeType = Tag.FindAttribute("type");
                if (attributeType != null)
                {
                    Type = GetResourceType(attributeType.Value);
                    mResourceFile = attribute.Value;
                }
                else
                {
                    Type = ResourceType.Unknown;
                }

                // An unrecognised explicit type also ends up here, and ParseResourceType then
                // overwrites mResourceFile.
                if (Type == ResourceType.Unknown)
                {
                    // For example, "Sounds/theme.ogg" gives Audio and the path "Sounds/theme".
                    Type = ParseResourceType(attribute.Value, out mResourceFile);
                }

                mResourceCache[name] = this;
            }
        }

        private ResourceType GetResourceType(string t)
        {
            switch (t)
            {
                case "text":
                    return ResourceType.Text;
                case "sprite":
                    return ResourceType.SpriteResource;
            }
            return ResourceType.Unknown;
        }


        public ResourceType Type { get; private set; }

        public AnimationClip AsAnimation 
        {
            get
            {
                UpdateChache();
                return mAnimation;
            }
        }
    
        public Texture2D AsTexture 
        {
            get
            {
                UpdateChache();
                return mTexture;
            }
        }
    
        public AudioClip AsAudio 
        {
            get
            {
                UpdateChache();
                return mAudio;
            }
        }
    
        public TextAsset AsText 
        {
            get
            {
                UpdateChache();
                return mText;
            }
        }
        public Sprite[] AsSprite
        {
            get
            {
                UpdateChache();
                return mSprite;
            }
        }

        public static TemplateUtResource FindResource(string name)
        {
            if (mResourceCache.ContainsKey(name))
            {
                return mResourceCache[name];
            }
            XLog.OutError(string.Format("ResourceTemplate - couldn't find resource: {0}", name));
            return null;
        }

        private ResourceType ParseResourceType(string file, out string resourceFileName)
        {
            if (file.Contains('.'))
            {
                string[] splits = file.Split(new string[] { "." }, System.StringSplitOptions.RemoveEmptyEntries);
                // With two parts the first is kept. With more, the last extension is removed:
                // "a.b.png" gives "a.b".
                resourceFileName = splits.Length == 2 ? splits.First() : file.Replace("." + splits.Last(), string.Empty);
                string ext = splits.Last();
                // The match is case-sensitive, so "PNG" is unsupported.
                switch (ext)
                {
                    //TextureExtensionsList
                    case "jpg":
                    case "bmp":
                    case "png":
                    case "dds":
                    case "tga":
                    case "psd":
                        return ResourceType.Texture;
                    case "anim":
                        return ResourceType.Animation;
                    case "mp3":
                    case "ogg":
                    case "wav":
                        return ResourceType.Audio;
                    case "txt":
                        return ResourceType.Text;
                }
                // The stripped file name has already been set, but Type stays Unknown, so nothing
                // will load.
                XLog.OutError("ResourceTemplate - unsupported resource extension {0} of the resource {1}", splits.Last(), name);
                return ResourceType.Unknown;
            }
            // A name with no dot yields Unknown and an empty file name.
            XLog.OutError("ResourceTemplate - incorrect resource extension {0} of the resource {1}", file, name);
            resourceFileName = string.Empty;
            return ResourceType.Unknown;
        }

        private void UpdateChache()
        {
            if (mIsUpdated)
            {
                return;
            }
            // Unknown matches no case and leaves mIsUpdated false.
            switch (Type)
            {
                case ResourceType.Animation:
                    mAnimation = UTLoader.Load<AnimationClip>(mResourceFile);
                    mIsUpdated = true;
                    break;
                case ResourceType.Texture:
                    mTexture = UTLoader.Load<Texture2D>(mResourceFile);
                    mIsUpdated = true;
                    break;
                case ResourceType.Audio:
                    mAudio = UTLoader.Load<AudioClip>(mResourceFile);
                    mIsUpdated = true;
                    break;
                case ResourceType.Text:
                    mText = UTLoader.Load<TextAsset>(mResourceFile);
                    mIsUpdated = true;
                    break;
                case ResourceType.SpriteResource:
                    XLog.Out(mResourceFile);
                    // Sprites use Resources.LoadAll, which returns every sprite at the path, for
                    // example all slices of a sheet; the other types load a single asset through
                    // UTLoader.
                    mSprite = Resources.LoadAll<Sprite>(mResourceFile);
                    mIsUpdated = true;
                    break;
            }
        }
    }
}
