/*
 * Builds a tree of MonoBehaviour templates from parsed XML tags and drives it through separate
 * lifecycle passes. BuildChildren reads each child tag, picks or creates a GameObject from its
 * name and bind attributes, and adds the component whose type is named by the tag. It then links
 * the new template as a child and recurses before calling OnBuild. The Bind, Setup, Load and Start
 * passes each visit a node before its children. Search helpers walk the same Parent and Children
 * links in several directions. After the load pass, focus, pause and quit events alternate OnSave
 * and OnLoad.
 */
namespace Alvonor.Templates
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Alvonor.Core;

    /// <summary>
    /// The tree is held in Parent and Children, which are set only by AddTemplate; it does not
    /// follow the Unity transform hierarchy.
    /// </summary>
    public abstract class XTemplateBase : MonoBehaviour
    {
        /// <summary>
        /// BuildChildren sets this to the tag it builds from, and the bind and setup passes skip
        /// any node where it is still null.
        /// </summary>
        public XParserXml.Tag Tag { get; set; }

        /// <summary>
        /// Computed on every access by walking Parent links up to the node whose Parent is null.
        /// </summary>
        public XTemplateBase Root { get { return FindRoot(); } }
        public XTemplateBase Parent { get; set; }
        public List<XTemplateBase> Children { get { return mChildren; } }

        // Construction

        protected XTemplateBase()
        {
        }

        // Polymorphism
        
        public virtual void OnBuild()
        {
        }

        /// <summary>
        /// Collects the public instance members of this type that carry binding attributes and
        /// matches them to the tag's attributes by name, ignoring case, with mandatory members
        /// checked. It converts each value through an XBinderTemplate that wraps a strict binder,
        /// with this template as expression context, and writes the results into this object.
        /// </summary>
        public virtual void OnBind(XParserXml.Tag tag)
        {
            XBinding.Set(
                XBinding.Bind(
                    XBinding.Map(
                        XBinding.Get(XBinding.Binding(GetType()), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, XBindGet.OnlyWithAttributes),
                        XLinq.Select(tag.Attributes, at => new XTuple<System.String, System.Object>(at.Name, at.Value)),
                        XBindMap.IgnoreCase | XBindMap.CheckMandatory
                    ),
                    new XBinderTemplate<XBinderStrict>(this)
                ),
                this
            );
        }

        public virtual void OnSetup(XParserXml.Tag tag)
        {
        }

        public virtual void OnLoad()
        {
        }

        public virtual void OnSave()
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnShow()
        {
        }

        public virtual void OnHide()
        {
        }

        // Functionality

        public void BuildChildren(XParserXml.Tag tag)
        {
            // Stored before the loop so the node being built keeps the tag its own children came
            // from.
            Tag = tag;
            foreach(var child in tag.Children) {
                // The two attributes choose among four branches: both present clones a found node,
                // bind alone reuses a found node, name alone creates a new node, and neither adds
                // the component to this node's own GameObject.
                var nameAttribute = child.FindAttribute("name");
                var bindAttribute = child.FindAttribute("bind");

                // Build node with name specified and bind specified 
                // and found as object in hierarchy:
                if(nameAttribute != null && bindAttribute != null) {
                    // Find prefab:
                    var prefabNode = FindNode(bindAttribute.Value);
                    if(prefabNode == null)
                        continue;
                    // The found node acts as a prefab: it is deactivated before cloning, so the
                    // clone is also inactive and the source stays hidden.
                    prefabNode.SetActive(false);

                    // Duplicate node:
                    var replicaNode = GameObject.Instantiate(prefabNode, prefabNode.transform.position, prefabNode.transform.rotation) as GameObject;
                    // Configure new node:
                    replicaNode.transform.parent     = prefabNode.transform.parent;
                    // Setting the parent directly can change the clone's local scale, so the
                    // prefab's local scale is copied back afterwards.
                    replicaNode.transform.localScale = prefabNode.transform.localScale;
                    replicaNode.SetActive(false);

                    // Add new template for node:
                    var template = InstantiateTemplate(replicaNode, child.Name);
                    if(template == null)
                        continue;
                    AddTemplate(template);
                    // Setting name on a component renames its GameObject, so the clone takes the
                    // tag's name attribute instead of the default name Instantiate gives it.
                    template.name = nameAttribute.Value;
                    template.BuildChildren(child);
                    template.OnBuild();
                }

                // Build node with bind specified and found as object in hierarchy:
                else if(bindAttribute != null) {
                    // Find node:
                    var node = FindNode(bindAttribute.Value);
                    if(node == null)
                        continue;

                    // Add new template for node
                    var template = InstantiateTemplate(node, child.Name);
                    if(template == null)
                        continue;
                    AddTemplate(template);
                    // In this branch the node keeps its existing name, so it can still be found
                    // later by the name given in bind.
                    template.Tag = child;
                    template.BuildChildren(child);
                    template.OnBuild();
                }

                // Build node with name specified:
                else if(nameAttribute != null) {
                    // Factory new node:
                    var node = new GameObject(nameAttribute.Value);
                    // Configure new node:
                    node.transform.parent = transform;

                    // Add new template for node:
                    var template = InstantiateTemplate(node, child.Name);
                    if(template == null)
                        continue;
                    AddTemplate(template);
                    template.name = nameAttribute.Value;
                    template.BuildChildren(child);
                    template.OnBuild();
                }
                
                // Build node without any specifics:
                else {
                    // With neither attribute the new component is added to this template's own
                    // GameObject, so one GameObject can carry several templates.
                    var template = InstantiateTemplate(gameObject, child.Name);
                    if(template == null)
                        continue;
                    AddTemplate(template);
                    template.BuildChildren(child);
                    template.OnBuild();
                }
            }
        }

        public void SetupChildren()
        {         
            // The node runs its own hook first and then recurses, so a parent is always set up
            // before its children.
            if(Tag != null)
                OnSetup(Tag);

            foreach(var child in Children)
                child.SetupChildren();
        }

        public void BindChildren()
        {         
            // Binding runs parent first too; nodes without a tag are not bound, but their children
            // still are.
            if(Tag != null)
                OnBind(Tag);

            foreach(var child in Children)
                child.BindChildren();
        }

        public void LoadChildren()
        {
            OnLoad();

            // Setting the flag turns on the focus, pause and quit handlers below, which do nothing
            // while it is null.
            mIsLoaded = true;
            foreach(var child in Children)
                child.LoadChildren();
        }

        public void StartChildren()
        {
            OnStart();

            foreach(var child in Children)
                child.StartChildren();
        }

        public void AddTemplate(XTemplateBase template)
        {
            // The child is appended, so search order among siblings follows the order of the tags.
            Children.Add(template);
            template.Parent = this;
        }

        public void ShownAfter(float delay = 0.0f)
        {
            // Any pending hide is destroyed so it cannot deactivate the object after it has been
            // shown again.
            if(mHideAfterCoroutine != null) {
                mHideAfterCoroutine.Destroy();
                mHideAfterCoroutine = null;
            }
            
            // The object becomes active at once; only OnShow waits for the delay.
            gameObject.SetActive(true);

            XCoroutine.Invoke
            (
                XCoroutine.Action(
                    XCoroutine.Delay(
                        XCoroutine.Create(), delay
                    ),
                    () => {
                        OnShow();
                    }
                )
            );
        }

        /// <summary>
        /// OnHide runs after the delay, then two end-of-frame waits pass before deactivation, so
        /// OnHide's effects get frames to apply. The handle is kept so ShownAfter, or a later
        /// HideAfter, can cancel it.
        /// </summary>
        public void HideAfter(float delay = 0.0f)
        {
            // Only one hide can be pending; a new call replaces the old one, so the last delay
            // wins.
            if(mHideAfterCoroutine != null)
                mHideAfterCoroutine.Destroy();

            mHideAfterCoroutine = XCoroutine.Invoke
            (
                XCoroutine.Action(
                    XCoroutine.WaitForEndOfFrame(
                        XCoroutine.WaitForEndOfFrame(
                            XCoroutine.Delay(
                                XCoroutine.Action(
                                    XCoroutine.Create(),
                                    () => {
                                        OnHide();
                                    }
                                ), delay
                            )
                        )
                    ),
                    () => {
                        gameObject.SetActive(false);
                    }
                )
            );
        }

        /// <summary>
        /// Looks only at direct children and returns the first one that matches the type; an empty
        /// or null name accepts any name.
        /// </summary>
        public TTemplate GetChildTemplate<TTemplate>(System.String name = null) where TTemplate : class
        {
            foreach(var child in Children) {
                if(child is TTemplate) {
                    if(XString.IsNullOrEmpty(name))
                        return child as TTemplate;
                    var uobject = child as UnityEngine.Object;
                    // The name tested is the GameObject's name, compared ignoring case.
                    if(uobject != null && System.String.Equals(uobject.name, name, System.StringComparison.OrdinalIgnoreCase))
                        return uobject as TTemplate;
                }
            }
            return null;
        }

        /// <summary>
        /// Same matching as GetChildTemplate, but collects every matching direct child in Children
        /// order.
        /// </summary>
        public IEnumerable<TTemplate> GetChildrenTemplates<TTemplate>(System.String name = null) where TTemplate : class
        {
            var templates = new List<TTemplate>();
            foreach(var child in Children) {
                if(child is TTemplate) {
                    if(XString.IsNullOrEmpty(name))
                        templates.Add(child as TTemplate);
                    else {
                        var uobject = child as UnityEngine.Object;
                        if(uobject != null && System.String.Equals(uobject.name, name, System.StringComparison.OrdinalIgnoreCase))
                            templates.Add(uobject as TTemplate);
                    }
                }
            }
            return templates;
        }

        public TTemplate FindTemplate<TTemplate>(System.String name = null, XFindTemplateDirection direction = XFindTemplateDirection.Default) where TTemplate : class
        {
            // Default behaves like Down: a depth-first, pre-order search that tests this node
            // before each child subtree in order.
            if(direction == XFindTemplateDirection.Default || direction == XFindTemplateDirection.Down) {
                if(this is TTemplate) {
                    if(XString.IsNullOrEmpty(name))
                        return this as TTemplate;
                    if(System.String.Equals(gameObject.name, name, System.StringComparison.OrdinalIgnoreCase))
                        return this as TTemplate;
                }
                foreach(var child in Children) {
                    var found = child.FindTemplate<TTemplate>(name, direction);
                    if(found != null)
                        return found;
                }
            }
            // Up tests this node, then its direct children, then repeats the same steps at the
            // parent. From node C under parent P, the order is C, C's children, P, P's children,
            // P's parent, and so on up to the root.
            if(direction == XFindTemplateDirection.Up) {
                if(this is TTemplate) {
                    if(XString.IsNullOrEmpty(name))
                        return this as TTemplate;
                    if(System.String.Equals(gameObject.name, name, System.StringComparison.OrdinalIgnoreCase))
                        return this as TTemplate;
                }
                // Only direct children are searched here, not grandchildren, at each level of the
                // climb.
                var found = GetChildTemplate<TTemplate>(name);
                if(found != null)
                    return found;
                if(Parent != null)
                    return Parent.FindTemplate<TTemplate>(name, direction);
            }
            // UpAndDown runs the whole upward search first, and the downward search only if that
            // finds nothing.
            if(direction == XFindTemplateDirection.UpAndDown) {
                var firstUpFound = FindTemplate<TTemplate>(name, XFindTemplateDirection.Up);
                if(firstUpFound != null)
                    return firstUpFound;
                var firstDownFound = FindTemplate<TTemplate>(name, XFindTemplateDirection.Down);
                if(firstDownFound != null)
                    return firstDownFound;
            }
            // DownAndUp runs the same two searches in the opposite order.
            if(direction == XFindTemplateDirection.DownAndUp) {
                var firstUpFound = FindTemplate<TTemplate>(name, XFindTemplateDirection.Down);
                if(firstUpFound != null)
                    return firstUpFound;
                var firstDownFound = FindTemplate<TTemplate>(name, XFindTemplateDirection.Up);
                if(firstDownFound != null)
                    return firstDownFound;
            }
            return null;
        }

        /// <summary>
        /// Collects matches in the same orders FindTemplate visits them, without stopping at the
        /// first one.
        /// </summary>
        public IEnumerable<TTemplate> FindTemplates<TTemplate>(System.String name = null, XFindTemplateDirection direction = XFindTemplateDirection.Default) where TTemplate : class
        {
            var templates = new List<TTemplate>();
            if(direction == XFindTemplateDirection.Default || direction == XFindTemplateDirection.Down) {
                if(this is TTemplate) {
                    if(XString.IsNullOrEmpty(name))
                        templates.Add(this as TTemplate);
                    else if(System.String.Equals(gameObject.name, name, System.StringComparison.OrdinalIgnoreCase))
                        templates.Add(this as TTemplate);
                }
                foreach(var child in Children)
                    templates.AddRange(child.FindTemplates<TTemplate>(name, direction));
            }
            if(direction == XFindTemplateDirection.Up) {
                if(this is TTemplate) {
                    if(XString.IsNullOrEmpty(name))
                        templates.Add(this as TTemplate);
                    else if(System.String.Equals(gameObject.name, name, System.StringComparison.OrdinalIgnoreCase))
                        templates.Add(this as TTemplate);
                }
                // In Up mode the parent level adds the parent's children again, so a matching node
                // can appear once as itself and once as its parent's child.
                templates.AddRange(GetChildrenTemplates<TTemplate>(name));
                if(Parent != null)
                    templates.AddRange(Parent.FindTemplates<TTemplate>(name, direction));
            }
            if(direction == XFindTemplateDirection.UpAndDown) {
                // Both passes start with this node, so a matching node can appear in the list from
                // each pass.
                templates.AddRange(FindTemplates<TTemplate>(name, XFindTemplateDirection.Up));
                templates.AddRange(FindTemplates<TTemplate>(name, XFindTemplateDirection.Down));
            }
            if(direction == XFindTemplateDirection.DownAndUp) {
                templates.AddRange(FindTemplates<TTemplate>(name, XFindTemplateDirection.Down));
                templates.AddRange(FindTemplates<TTemplate>(name, XFindTemplateDirection.Up));
            }
            return templates;
        }

        // State

        private System.Nullable<System.Boolean> mIsLoaded;
        /// <summary>
        /// mIsLoaded is null until LoadChildren runs, true after a load and false after a save, so
        /// OnSave and OnLoad alternate and never run twice in a row.
        /// </summary>
        private void OnApplicationFocus(bool focusStatus)
        {
            if(mIsLoaded.HasValue == false)
                return;
            // Gaining focus reloads only after a save; losing focus saves only while loaded.
            if(focusStatus == true && mIsLoaded == false) {
                OnLoad();
                mIsLoaded = true;
            }
            if(focusStatus == false && mIsLoaded == true) {
                OnSave();
                mIsLoaded = false;
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if(mIsLoaded.HasValue == false)
                return;
            // Pause works like focus with the flag inverted: pausing saves and resuming loads.
            if(pauseStatus == false && mIsLoaded == false) {
                OnLoad();
                mIsLoaded = true;
            }
            if(pauseStatus == true && mIsLoaded == true) {
                OnSave();
                mIsLoaded = false;
            }
        }

        private void OnApplicationQuit()
        {
            if(mIsLoaded.HasValue == false)
                return;
            // On quit a save happens only if nothing was saved since the last load.
            if(mIsLoaded == true) {
                OnSave();
                mIsLoaded = false;
            }
        }

        /// <summary>
        /// Searches this node and everything below by name, ignoring case; logs and returns null
        /// when not found, and BuildChildren then skips that tag.
        /// </summary>
        private GameObject FindNode(System.String name)
        {
            // A failed lookup is logged here and returns null.
            var node = FindNodeWide(gameObject, name);
            if(node != null)
                return node.gameObject;
            XLog.OutError("Node can't be fount in hierarchy: {0}", name);
            return null;
        }

        private XTemplateBase FindRoot()
        {
            XTemplateBase result = this;
            // The climb ends at the first node whose Parent is null, which is this node itself
            // when it has no parent.
            while(result.Parent != null) {
                result = result.Parent;
            }
            return result;
        }

        /// <summary>
        /// The XML tag name is resolved as a type name; every failure logs and returns null, and
        /// BuildChildren then skips that tag.
        /// </summary>
        private XTemplateBase InstantiateTemplate(GameObject go, System.String name)
        {
            // The tag name is used as the type name, so every template tag must name a component
            // type derived from XTemplateBase.
            var type = XReflection.AsType(name);
            if(type == null) {
                XLog.OutError("[TEMPLATE] XTemplate type can't be obtained: {0}", name);
                return null;
            }
            // Adding the component attaches it to the GameObject even if the cast below fails.
            var component = go.AddComponent(type);
            if(component == null) {
                XLog.OutError("[TEMPLATE] XTemplate component can't be added: {0}", name);
                return null;
            }

            var template = component as XTemplateBase;
            if(template == null) {
                XLog.OutError("[TEMPLATE] XTemplate component can't be converted to XTemplateBase class: {0}", name);
                return null;
            }
            return template;
        }
        
        private GameObject FindNodeWide(GameObject go, string name)
        {
            // The node itself is tested before any child.
            if(System.String.Equals(go.name, name, System.StringComparison.OrdinalIgnoreCase))
                return go.gameObject;
            
            // All direct children are tested before going deeper, so a direct child named "Panel"
            // wins over a grandchild with the same name under an earlier sibling.
            foreach(Transform child in go.transform) {
                if(System.String.Equals(child.name, name, System.StringComparison.OrdinalIgnoreCase))
                    return child.gameObject;
            }
            
            // Below the first level the search goes depth-first, one child subtree after another,
            // and returns the first match.
            foreach(Transform child in go.transform) {
                GameObject result = FindNodeWide(child.gameObject, name);
                
                if(result != null)
                    return result;
            }
            
            return null;
        }
        
        private List<XTemplateBase> mChildren = new List<XTemplateBase>();
        /// <summary>
        /// Holds the pending HideAfter chain; it is cleared by ShownAfter and replaced by each
        /// HideAfter call.
        /// </summary>
        private Alvonor.Core.XCoroutine.ICoroutineHandler mHideAfterCoroutine;
    }
}
