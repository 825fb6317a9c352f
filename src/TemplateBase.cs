/*
 * Base component for a tree of templates built from a parsed XML tag tree; each child tag becomes
 * a MonoBehaviour whose type is looked up from the tag's name. BuildChildren creates and links the
 * nodes, calling each child's OnBuild after its own subtree is built. SetupChildren then calls
 * OnSetup parent-first with each node's tag, and StartChildren calls OnStart parent-first; both
 * walk the Children lists that BuildChildren fills. Lookups cover direct children
 * (GetChildTemplate), the whole subtree (FindTemplate) or outward through ancestors
 * (ResolveTemplate). Delayed show, hide and command execution go through MonoBehaviour.Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UTXmlParser;
using Alvonor.Core;
using Attribute = UTXmlParser.Attribute;

public abstract class TemplateBase : MonoBehaviour
{
    private List<TemplateBase> mChildren = new List<TemplateBase>();
    /// <summary>
    /// Holds the single pending command for ExecuteAfter; a newer call replaces it.
    /// </summary>
    private ICommand mCommandToExecuteAfter;

    public Tag Tag { get; set; }
    /// <summary>
    /// Recomputed on every access by following Parent links up to the node that has no parent.
    /// </summary>
    public TemplateBase Root { get { return FindRoot(); } }
    public TemplateBase Parent { get; set; }
    public TemplateBase Context { get; set; }
    public List<TemplateBase> Children { get { return mChildren; } }

    public virtual void OnBuild()
    {
    }

    public virtual void OnSetup(Tag tag)
    {
    }

    public virtual void OnStart()
    {
    }

    public virtual void OnShown()
    {
    }

    /// <summary>
    /// The name and bind attributes decide where each child's component goes. A tag whose node or
    /// template type can't be found is skipped, and the loop moves on to the next tag.
    /// </summary>
    public void BuildChildren(Tag tag)
    {
        // Stored first, so every node built here has its tag for SetupChildren, whichever branch
        // created it.
        Tag = tag;

        foreach (Tag child in tag.Children)
        {
            Attribute name = child.FindAttribute("name");
            Attribute bind = child.FindAttribute("bind");

            if (name != null && bind != null)
            {
                GameObject prefab = FindNode(bind.Value);
                if (prefab == null)
                    continue;
                // With both attributes, the bound node acts as a prefab: it is hidden, and each
                // named tag gets its own inactive copy under the same parent with the same scale.
                prefab.SetActive(false);
                GameObject instance = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
                instance.transform.parent = prefab.transform.parent;
                instance.transform.localScale = prefab.transform.localScale;
                instance.SetActive(false);

                // InstantiateTemplate logs and returns null on failure, and the tag is then skipped.
                TemplateBase template = InstantiateTemplate(instance, child.Name);
                if (template == null)
                    continue;
                AddTemplate(template);
                // Setting a component's name renames its GameObject, which is the name
                // FindTemplate and FindNodeWide match on.
                template.name = name.Value;
                template.BuildChildren(child);
                // OnBuild runs after the new template's whole subtree is built, so children finish
                // before their parent.
                template.OnBuild();
            }
            else if (bind != null)
            {
                // Bind alone attaches the component straight to the existing node, without copying
                // it.
                GameObject instance = FindNode(bind.Value);
                if (instance == null)
                    continue;

                TemplateBase template = InstantiateTemplate(instance, child.Name);
                if (template == null)
                    continue;
                AddTemplate(template);
                template.Tag = child;
                template.BuildChildren(child);
                template.OnBuild();
            }
            else if (name != null)
            {
                // Name alone creates a new empty GameObject under this one.
                GameObject instance = new GameObject(name.Value);
                instance.transform.parent = transform;

                TemplateBase template = InstantiateTemplate(instance, child.Name);
                if (template == null)
                    continue;
                AddTemplate(template);
                template.name = name.Value;
                template.BuildChildren(child);
                template.OnBuild();
            }
            else
            {
                // With neither attribute, the component is added to this same GameObject, so one
                // object can hold several templates that share its name.
                TemplateBase template = InstantiateTemplate(gameObject, child.Name);
                if (template == null)
                    continue;
                AddTemplate(template);
                template.BuildChildren(child);
                template.OnBuild();
            }
        }
    }

    /// <summary>
    /// Runs pre-order, so a parent's OnSetup comes before its children's. Nodes whose Tag is null,
    /// such as those added by AddTemplate(string), skip OnSetup, but their children are still
    /// visited.
    /// </summary>
    public void SetupChildren()
    {
        if (Tag != null)
            OnSetup(Tag);

        foreach (TemplateBase child in Children)
            child.SetupChildren();
    }

    /// <summary>
    /// Pre-order like SetupChildren, but OnStart runs even when Tag is null.
    /// </summary>
    public void StartChildren()
    {
        OnStart();

        foreach (TemplateBase child in Children)
            child.StartChildren();
    }

    /// <summary>
    /// Adds the component to this GameObject without a tag, so SetupChildren will not call its
    /// OnSetup.
    /// </summary>
    public TemplateBase AddTemplate(string name)
    {
        TemplateBase template = InstantiateTemplate(gameObject, name);
        AddTemplate(template);
        return template;
    }

    public void AddTemplate(TemplateBase template)
    {
        Children.Add(template);
        template.Parent = this;
    }

    /// <summary>
    /// Looks at direct children only, using an ordinal, case-sensitive match on name; the first
    /// match wins.
    /// </summary>
    public TemplateBase GetChildTemplate(string name)
    {
        foreach (TemplateBase template in Children)
            if (template.name == name)
                return template;

        return null;
    }

    public T GetChildTemplate<T>() where T : TemplateBase
    {
        foreach (TemplateBase template in Children)
            if (template is T)
                return template as T;

        return null;
    }

    public T GetChildTemplate<T>(string name) where T : TemplateBase
    {
        foreach (TemplateBase template in Children)
            if (template is T && template.name == name)
                return template as T;

        return null;
    }

    public IEnumerable<TemplateBase> GetChildrenTemplate(string name)
    {
        List<TemplateBase> templates = new List<TemplateBase>();

        foreach (TemplateBase template in Children)
            if (template.name == name)
                templates.Add(template);

        return templates;
    }

    public IEnumerable<T> GetChildrenTemplate<T>() where T : TemplateBase
    {
        List<T> templates = new List<T>();

        foreach (TemplateBase template in Children)
            if (template is T)
                templates.Add(template as T);

        return templates;
    }

    public IEnumerable<T> GetChildrenTemplate<T>(string name) where T : TemplateBase
    {
        List<T> templates = new List<T>();

        foreach (TemplateBase template in Children)
            if (template is T && template.name == name)
                templates.Add(template as T);

        return templates;
    }

    /// <summary>
    /// Searches the whole subtree depth-first, starting with this node, and compares GameObject
    /// names ignoring case; the first hit is returned.
    /// </summary>
    public TemplateBase FindTemplate(string name)
    {
        if (String.Equals(gameObject.name, name, StringComparison.OrdinalIgnoreCase))
            return this;

        foreach (TemplateBase child in Children)
        {
            TemplateBase template = child.FindTemplate(name);

            if (template != null)
                return template;
        }

        return null;
    }

    public T FindTemplate<T>(string name) where T : class
    {
        if (String.Equals(gameObject.name, name, StringComparison.OrdinalIgnoreCase) && this is T)
            return this as T;

        foreach (TemplateBase child in Children)
        {
            T template = child.FindTemplate<T>(name);

            if (template != null)
                return template;
        }

        return null;
    }

    public T FindTemplate<T>() where T : class
    {
        if (this is T)
            return this as T;

        foreach (TemplateBase child in Children)
        {
            T template = child.FindTemplate<T>();

            if (template != null)
                return template;
        }

        return null;
    }

    /// <summary>
    /// Collects this node and every descendant of type T in pre-order.
    /// </summary>
    public IEnumerable<T> FindAllTemplates<T>() where T : class
    {
        List<T> templates = new List<T>();

        if (this is T)
            templates.Add(this as T);

        foreach (TemplateBase child in Children)
        {
            IEnumerable<T> found = child.FindAllTemplates<T>();

            if (found.Any())
                templates.AddRange(found);
        }

        return templates;
    }

    /// <summary>
    /// Searches outward: this node, then its direct children, then the same for each ancestor in
    /// turn. From a node C under P, it checks C, C's children, P, then P's children (C's siblings),
    /// and so on up to the root.
    /// </summary>
    public TemplateBase ResolveTemplate(string name)
    {
        return ResolveTemplate(this, name);
    }

    public T ResolveTemplate<T>(string name) where T : TemplateBase
    {
        return ResolveTemplate<T>(this, name);
    }

    public T ResolveTemplate<T>() where T : TemplateBase
    {
        return ResolveTemplate<T>(this);
    }

    /// <summary>
    /// Logs and returns null when no node matches; BuildChildren then skips that tag.
    /// </summary>
    public GameObject FindNode(string name)
    {
        // Searches only this GameObject and its descendants, ignoring case.
        GameObject node = FindNodeWide(gameObject, name);

        if (node != null)
            return node.gameObject;

        XLog.OutError(String.Format("Node can't be fount in hierarchy: {0}", name));

        return null;
    }

    /// <summary>
    /// Cancels any pending OnShown and deactivates the GameObject after 110% of the given time, for
    /// example 0.55 s for 0.5.
    /// </summary>
    public void DisableAfter(float seconds)
    {
        CancelInvoke("InvokedShownAfter");
        // Invoke finds its target method by string name, so renaming InvokedDisableAfter or its
        // siblings silently stops these callbacks.
        Invoke("InvokedDisableAfter", seconds * 1.1f);
    }

    public void ShownAfter()
    {
        this.ShownAfter(0.0f);
    }

    /// <summary>
    /// Activates at once and cancels any pending disable, so an earlier DisableAfter can't switch
    /// the object off later. OnShown then follows after the delay.
    /// </summary>
    public void ShownAfter(float seconds) {
        this.gameObject.SetActive(true);
        CancelInvoke("InvokedDisableAfter");
        Invoke("InvokedShownAfter", seconds);
    }

    /// <summary>
    /// Only one command is held. Two calls made before the first fires leave the second command in
    /// place; it runs when the first Invoke fires and is then cleared, so the later Invoke finds
    /// null and does nothing.
    /// </summary>
    public void ExecuteAfter(ICommand Command, float seconds) {
        mCommandToExecuteAfter = Command;
        Invoke("InvokedExecuteAfter", seconds);
    }

    private TemplateBase FindRoot()
    {
        TemplateBase template = this;

        while (template.Parent != null)
            template = template.Parent;

        return template;
    }

    private TemplateBase InstantiateTemplate(GameObject go, string name)
    {
        // A tag named "Ui.Menu", for example, becomes the type name "TemplateUiMenu".
        string type = "Template" + name.Replace(".", string.Empty);
        System.Type clazz = Reflection.GetTemplateType(type);

        if (clazz == null)
        {
            XLog.OutError(String.Format("Template type can't be obtained: {0}", type));
            return null;
        }

        // Each failure below logs and returns null instead of throwing; BuildChildren skips a null
        // template.
        Component component = go.AddComponent(clazz);

        if (component == null)
        {
            XLog.OutError(String.Format("Template component can't be added: {0}", type));
            return null;
        }

        TemplateBase template = component as TemplateBase;

        if (template == null)
        {
            XLog.OutError(String.Format("Template component can't be converted to TemplateBase class: {0}", type));
            return null;
        }

        return template;
    }

    /// <summary>
    /// Checks the node, then all its direct children, before recursing into each child, so a match
    /// one level down beats a deeper one.
    /// </summary>
    private GameObject FindNodeWide(GameObject go, string name)
    {
        if (String.Equals(go.name, name, StringComparison.OrdinalIgnoreCase))
            return go;

        foreach (Transform child in go.transform)
            if (String.Equals(child.name, name, StringComparison.OrdinalIgnoreCase))
                return child.gameObject;

        foreach (Transform child in go.transform)
        {
            GameObject node = FindNodeWide(child.gameObject, name);

            if (node != null)
                return node;
        }

        return null;
    }

    /// <summary>
    /// Names here compare case-sensitively, unlike in FindTemplate.
    /// </summary>
    private TemplateBase ResolveTemplate(TemplateBase t, string name)
    {
        if (t.name == name)
            return t;

        TemplateBase found = t.GetChildTemplate(name);

        if (found != null)
            return found;

        if (t.Parent != null)
            return ResolveTemplate(t.Parent, name);

        return null;
    }

    private T ResolveTemplate<T>(TemplateBase t, string name) where T : TemplateBase
    {
        if (t.name == name && t is T)
            return t as T;

        T found = t.GetChildTemplate<T>(name);

        if (found != null)
            return found;

        if (t.Parent != null)
            return ResolveTemplate<T>(t.Parent, name);

        return null;
    }

    /// <summary>
    /// This type-only variant returns the first T met on the way outward, starting with the node
    /// itself.
    /// </summary>
    private T ResolveTemplate<T>(TemplateBase t) where T : TemplateBase
    {
        if (t is T)
            return t as T;

        T found = t.GetChildTemplate<T>();

        if (found != null)
            return found;

        if (t.Parent != null)
            return ResolveTemplate<T>(t.Parent);

        return null;
    }

    private void InvokedDisableAfter() {
        this.gameObject.SetActive(false);
    }

    private void InvokedShownAfter()
    {
        this.OnShown();
    }

    private void InvokedExecuteAfter() {
        if (mCommandToExecuteAfter != null) {
            mCommandToExecuteAfter.Execute();
            mCommandToExecuteAfter = null;
        }
    }
}
