/*
 * Switches UI menus so that each named group shows at most one menu at a time, and hides them
 * again by group or all at once. A static dictionary shared by every instance maps a group name to
 * the menu currently shown in it. Null or empty group names are stored under "default". Each
 * ShowMenu overload finds the target menu template by name, hides its group's current menu unless
 * that is already the target, records the new menu and then shows it. The length reported by the
 * hide is passed to the show as its offset. ShowSpecificMenu and HideSpecificMenu do the actual
 * work: they play a named animation resource if one exists, and otherwise fire an Animator trigger
 * of that name.
 */
using System.Collections.Generic;
using UnityEngine;
using Alvonor.Core;

namespace Alvonor.Templates
{
    /// <summary>
    /// 界面菜单展示(命令)
    /// </summary>
    [XType( "Ui.Menu.Show" )]
    public class XExpressionCommandUiMenuShow : XExpressionCommand
    {
        /// <summary>
        /// Key for menus whose group is null or empty. The parameterless HideMenu and the fallbacks
        /// of the other HideMenu overloads act on this group.
        /// </summary>
        private const string DEFAULT_GROUP = "default";
        /// <summary>
        /// Static, so it is shared by all instances and persists between commands. HideMenu and
        /// HideAllMenus remove entries, and ShowMenu overwrites a group's entry when it replaces
        /// the menu.
        /// </summary>
        private static Dictionary<string, XTemplateUiMenu> mGroups = new Dictionary<string, XTemplateUiMenu>( );
        private const string DEFAULT_TRIGGER_SHOW = "Show";
        private const string DEFAULT_TRIGGER_HIDE = "Hide";
        /// <summary>
        /// Step passed to Animator triggers when the caller gives none.
        /// </summary>
        private const float DEFAULT_STEP = 0f;

        [XExpressionAttribute( "", null )]
        public void ShowMenu( string menuName )
        {
            // Shows the menu with the default "Show" trigger and hides the group's previous menu
            // with "Hide", through the both-strings branch of the three-argument overload.
            ShowMenu( menuName, ( object )DEFAULT_TRIGGER_SHOW, ( object )DEFAULT_TRIGGER_HIDE );
        }
        [XExpressionAttribute( "", null )]
        public void ShowMenu( string menuName, object animationOrTriggerOrStep )
        {
            // The extra argument is dispatched on its runtime type. A string names the show
            // animation or trigger, and a float is the step for the default "Show" trigger. Any
            // other type, including a boxed double or int, falls to the error branch.
            if ( animationOrTriggerOrStep is string )
            {
                // The menu is looked up by template name through the root. A missing menu logs an
                // error and leaves the group unchanged.
                var findMenu = XTemplateRoot.Instance.FindTemplate<XTemplateUiMenu>( menuName );
                if ( findMenu == null )
                {
                    XLog.OutError( "[COMMAND] XExpressionCommandUiMenuShow.OnExecute() - Template '{0}' can't find menu '{1}'!",
                                 name, menuName );
                    return;
                }
                var hideInteral = 0f;
                // The group comes from the found menu, so the menu replaced is the one shown in
                // that menu's own group, not necessarily the default group.
                var currentMenu = GetCurrentMenu( findMenu.Group );
                // Is current menu
                if ( currentMenu != null )
                {
                    // Equal, Abort
                    if ( currentMenu.name == menuName )
                        return;
                    // 过场切换
                    if ( XTemplateUtResource.FindResource( ( string )animationOrTriggerOrStep ) != null )
                    {
                        // When the string names an animation resource, the old menu is hidden at
                        // once and deactivated instead of animated out, and hideInteral stays 0.
                        currentMenu.HideAfter( 0f );
                        currentMenu.gameObject.SetActive( false );
                    }
                    else
                        // Trigger
                        hideInteral = HideSpecificMenu( currentMenu, DEFAULT_TRIGGER_HIDE, DEFAULT_STEP );
                }
                // Find group
                currentMenu = SetCurrentMenu( findMenu.Group, findMenu );
                if ( currentMenu != null )
                {
                    // Example: "Main" is shown in the default group, and "Options" is also in that
                    // group. ShowMenu("Options", "Slide"), where "Slide" is not a resource, gives
                    // "Main" the "Hide" trigger at step 0. Its returned length becomes the offset,
                    // and "Options" gets the "Slide" trigger at step 0.
                    ShowSpecificMenu( currentMenu, ( string )animationOrTriggerOrStep, DEFAULT_STEP, hideInteral );
                }
                else
                {
                    XLog.OutError( "[COMMAND] XExpressionCommandUiMenuShow.OnExecute() - Template '{0}' can't find menu '{1}'!",
                                name, menuName );
                }
            }
            // 只存在参数step情况
            else if ( animationOrTriggerOrStep is float )
            {
                // Same flow as the string branch, except that the old menu is always hidden with
                // the "Hide" trigger and the float becomes the step of the "Show" trigger.
                var findMenu = XTemplateRoot.Instance.FindTemplate<XTemplateUiMenu>( menuName );
                if ( findMenu == null )
                {
                    XLog.OutError( "[COMMAND] XExpressionCommandUiMenuShow.OnExecute() - Template '{0}' can't find menu '{1}'!",
                                 name, menuName );
                    return;
                }
                var hideInteral = 0f;
                var currentMenu = GetCurrentMenu( findMenu.Group );
                // Is current menu
                if ( currentMenu != null )
                {
                    // Equal, Abort
                    if ( currentMenu.name == menuName )
                        return;
                    // Trigger
                    hideInteral = HideSpecificMenu( currentMenu, DEFAULT_TRIGGER_HIDE, DEFAULT_STEP );
                }
                // Find group
                currentMenu = SetCurrentMenu( findMenu.Group, findMenu );
                if ( currentMenu != null )
                {
                    // Example: ShowMenu("Options", 0.5f) hides the current menu with "Hide" at
                    // step 0, then fires "Show" on "Options" at step 0.5, offset by the hide
                    // length.
                    ShowSpecificMenu( currentMenu, DEFAULT_TRIGGER_SHOW, ( float )animationOrTriggerOrStep, hideInteral );
                }
                else
                {
                    XLog.OutError( "[COMMAND] XExpressionCommandUiMenuShow.OnExecute() - Template '{0}' can't find menu '{1}'!",
                                 name, menuName );
                }
            }
            else
            {
                // Reached for any argument that is neither a string nor a float; nothing is shown
                // or hidden.
                XLog.OutError( "[COMMAND] XExpressionCommandUiMenuShow '{0}' can't find menu: {1}",
                                 name, menuName );
            }
        }
        [XExpressionAttribute( "", null )]
        public void ShowMenu( string menuName, object showAnimationOrTriggerOrStep, object hideAnimationOrTriggerOrStep )
        {
            // Both arguments must have the same runtime type. Two strings name the show and hide
            // animations or triggers, and two floats are steps for the default triggers. A mixed
            // pair logs an error and changes nothing.
            if ( showAnimationOrTriggerOrStep is string && hideAnimationOrTriggerOrStep is string )
            {
                var findMenu = XTemplateRoot.Instance.FindTemplate<XTemplateUiMenu>( menuName );
                if ( findMenu == null )
                {
                    XLog.OutError( "[COMMAND] XExpressionCommandUiMenuShow.ShowMenu() - '{0}' can't find menu: {1}",
                                 name, menuName );
                    return;
                }
                var hideInteral = 0f;
                var currentMenu = GetCurrentMenu( findMenu.Group );
                // Is current menu
                if ( currentMenu != null )
                {
                    // Equal, Abort
                    if ( currentMenu.name == menuName )
                        return;

                    // Unlike the two-argument string branch, a hide name that is an animation
                    // resource is played through HideSpecificMenu, so the old menu animates out.
                    hideInteral = HideSpecificMenu( currentMenu, (string)hideAnimationOrTriggerOrStep, DEFAULT_STEP );
                }
                // Find group
                currentMenu = SetCurrentMenu( findMenu.Group, findMenu );
                if ( currentMenu != null )
                {
                    ShowSpecificMenu( currentMenu, (string)showAnimationOrTriggerOrStep, DEFAULT_STEP, hideInteral );
                }
                else
                {
                    XLog.OutError( "[COMMAND] XExpressionCommandUiMenuShow.ShowMenu() - '{0}' can't find menu: {1}",
                                 name, menuName );
                }
            }
            // 只存在参数step情况
            else if ( showAnimationOrTriggerOrStep is float && hideAnimationOrTriggerOrStep is float )
            {
                var findMenu = XTemplateRoot.Instance.FindTemplate<XTemplateUiMenu>( menuName );
                if ( findMenu == null )
                {
                    XLog.OutError( "[COMMAND] XExpressionCommandUiMenuShow.ShowMenu() - '{0}' can't find menu: {1}",
                                 name, menuName );
                    return;
                }
                var hideInteral = 0f;
                var currentMenu = GetCurrentMenu( findMenu.Group );
                // Is current menu
                if ( currentMenu != null )
                {
                    // Equal, Abort
                    if ( currentMenu.name == menuName )
                        return;

                    // The hide step goes to the outgoing menu and the show step to the incoming
                    // one.
                    hideInteral = HideSpecificMenu( currentMenu, DEFAULT_TRIGGER_HIDE, ( float )hideAnimationOrTriggerOrStep );
                }
                // Find group
                currentMenu = SetCurrentMenu( findMenu.Group, findMenu );
                if ( currentMenu != null )
                {
                    ShowSpecificMenu( currentMenu, DEFAULT_TRIGGER_SHOW, ( float )showAnimationOrTriggerOrStep, hideInteral );
                }
                else
                {
                    XLog.OutError( "[COMMAND] XExpressionCommandUiMenuShow.ShowMenu() - '{0}' can't find menu: {1}",
                                 name, menuName );
                }
            }
            else
            {
                XLog.OutError( "[COMMAND] XExpressionCommandUiMenuShow.ShowMenu() - '{0}' can't find menu: {1}",
                                 name, menuName );
            }
        }
        /// <summary>
        /// Fully explicit form: names and steps are used as given. Lookup, the same-menu abort and
        /// the hide-then-show order match the other overloads.
        /// </summary>
        [XExpressionAttribute( "", null )]
        public void ShowMenu( string menuName, string triggerShow, string triggerHide, float stepShow, float stepHide )
        {
            var findMenu = XTemplateRoot.Instance.FindTemplate<XTemplateUiMenu>( menuName );
            if ( findMenu == null )
            {
                XLog.OutError( "[COMMAND] XExpressionCommandUiMenuShow.ShowMenu() - '{0}' can't find menu: {1}",
                                 name, menuName );
                return;
            }
            var hideInteral = 0f;
            var currentMenu = GetCurrentMenu( findMenu.Group );
            // Is current menu
            if ( currentMenu != null )
            {
                // Equal, Abort
                if ( currentMenu.name == menuName )
                    return;

                // triggerHide may also name an animation resource, because HideSpecificMenu checks
                // for a resource before falling back to a trigger.
                hideInteral = HideSpecificMenu( currentMenu, triggerHide, stepHide );
            }
            // Find group
            currentMenu = SetCurrentMenu( findMenu.Group, findMenu );
            if ( currentMenu != null )
            {
                ShowSpecificMenu( currentMenu, triggerShow, stepShow, hideInteral );
            }
            else
            {
                XLog.OutError( "[COMMAND] XExpressionCommandUiMenuShow.ShowMenu() - '{0}' can't find menu: {1}",
                                 name, menuName );
            }
        }

        /// <summary>
        /// Hides the default group's menu with the "Hide" trigger, because "default" matches the
        /// group key in the one-argument overload. Does nothing when no default menu is recorded.
        /// </summary>
        public static void HideMenu( )
        {
            HideMenu( ( object )DEFAULT_GROUP );
        }
        public static void HideMenu( object animationOrTriggerOrGroupOrStep )
        {
            // Animation other group
            if ( animationOrTriggerOrGroupOrStep is string )
            {
                // A string is first tried as a group name. Only when no such group exists is it
                // used as the animation or trigger name for the default group's menu. Example:
                // HideMenu("Fade") with no "Fade" group hides the default menu using "Fade". A
                // missing default group, or a type that is neither string nor float, does nothing.
                if ( mGroups.ContainsKey( ( string )animationOrTriggerOrGroupOrStep ) )
                {
                    HideSpecificMenu( mGroups[( string )animationOrTriggerOrGroupOrStep], DEFAULT_TRIGGER_HIDE, DEFAULT_STEP );
                    mGroups.Remove( ( string )animationOrTriggerOrGroupOrStep );
                }
                else if ( mGroups.ContainsKey( DEFAULT_GROUP ) )
                {
                    HideSpecificMenu( mGroups[DEFAULT_GROUP], ( string )animationOrTriggerOrGroupOrStep, DEFAULT_STEP );
                    mGroups.Remove( DEFAULT_GROUP );
                }
            }
            else if ( animationOrTriggerOrGroupOrStep is float && mGroups.ContainsKey( DEFAULT_GROUP ) )
            {
                // A float is forwarded with the default group name as the first argument.
                HideMenu( DEFAULT_GROUP, ( float )animationOrTriggerOrGroupOrStep );
            }
        }
        public static void HideMenu( string triggerOrGroup, object stepOrTrigger )
        {
            // With a numeric second argument, the first is a group name if that group exists.
            // Otherwise it is the trigger or animation name for the default group's menu, and the
            // number becomes the step. Example: HideMenu("Fade", 0.3f) with no "Fade" group hides
            // the default menu with "Fade" at step 0.3.
            if ( XNumber.IsNumber( stepOrTrigger ) )
            {
                if ( mGroups.ContainsKey( triggerOrGroup ) )
                {
                    HideSpecificMenu( mGroups[triggerOrGroup], DEFAULT_TRIGGER_HIDE, XObject.CastConvertTo<float>( stepOrTrigger ) );
                    mGroups.Remove( triggerOrGroup );
                }
                else if ( mGroups.ContainsKey( DEFAULT_GROUP ) )
                {
                    HideSpecificMenu( mGroups[DEFAULT_GROUP], triggerOrGroup, XObject.CastConvertTo<float>( stepOrTrigger ) );
                    mGroups.Remove( DEFAULT_GROUP );
                }
            }
            else
            {
                // A non-numeric second argument is used as text for the hide trigger or animation
                // name, and the first argument must be an existing group. There is no
                // default-group fallback here, so an unknown group does nothing.
                if ( mGroups.ContainsKey( triggerOrGroup ) )
                {
                    HideSpecificMenu( mGroups[triggerOrGroup], stepOrTrigger.ToString( ), DEFAULT_STEP );
                    mGroups.Remove( triggerOrGroup );
                }
            }
        }
        public static void HideAllMenus( )
        {
            // Hides every recorded menu with the "Hide" trigger at step 0.
            HideAllMenus( ( object )DEFAULT_STEP );
        }
        public static void HideAllMenus( object stepOrTriggerOrAnimation )
        {
            // A numeric argument is the step for the "Hide" trigger. Anything else is turned into
            // text and used as the animation or trigger name for every menu. The dictionary is
            // cleared only after every hide has been started.
            if ( XNumber.IsNumber( stepOrTriggerOrAnimation ) )
            {
                mGroups.Values.ForEach( v =>
                {
                    HideSpecificMenu( v, DEFAULT_TRIGGER_HIDE, XObject.CastConvertTo<float>( stepOrTriggerOrAnimation ) );
                } );
                mGroups.Clear( );
            }
            else
            {
                mGroups.Values.ForEach( v =>
                {
                    HideSpecificMenu( v, stepOrTriggerOrAnimation.ToString( ), DEFAULT_STEP );
                } );
                mGroups.Clear( );
            }
        }

        /// <summary>
        /// Null or empty names map to the default group. Returns null when the group has no
        /// recorded menu.
        /// </summary>
        private static XTemplateUiMenu GetCurrentMenu( string groupName = null )
        {
            XTemplateUiMenu currentMenu = null;
            // Set default or groupName
            if ( XString.IsNullOrEmpty( groupName ) )
            {
                mGroups.TryGetValue( DEFAULT_GROUP, out currentMenu );
            }
            else
            {
                mGroups.TryGetValue( groupName, out currentMenu );
            }
            return currentMenu;
        }
        /// <summary>
        /// Records the menu as the group's current menu, replacing any earlier entry, and returns
        /// it unchanged.
        /// </summary>
        private static XTemplateUiMenu SetCurrentMenu( string groupName, XTemplateUiMenu menu )
        {
            // Set default or groupName
            if ( XString.IsNullOrEmpty( groupName ) )
            {
                mGroups[DEFAULT_GROUP] = menu;
            }
            else
            {
                mGroups[groupName] = menu;
            }
            return menu;
        }

        /// <summary>
        /// Returns the length used for ShownAfter: the clip length for an animation resource,
        /// otherwise the value SetAnimatorTriggerOffset reports for the trigger with the given step
        /// and offset.
        /// </summary>
        private static float ShowSpecificMenu( XTemplateUiMenu menu, string animationOrTriggerName, float inteval, float offset = 0f )
        {
            var length = 0f;
            // Activated before animating, since Unity does not run animations on inactive
            // GameObjects.
            menu.gameObject.SetActive( true );
            // A resource with this name takes precedence over an Animator trigger of the same
            // name.
            var res = XTemplateUtResource.FindResource( animationOrTriggerName );
            if ( res != null )
            {
                length = menu.gameObject.Play( res.AsAnimation ).length;
            }
            else
            {
                length = XGameObject.SetAnimatorTriggerOffset( menu.gameObject, Animator.StringToHash( animationOrTriggerName ),
                                                             inteval, offset );
            }

            menu.ShownAfter( length );
            return length;
        }
        /// <summary>
        /// Mirror of ShowSpecificMenu that schedules HideAfter instead. The menu is activated first
        /// so that a menu already switched off can still play its hide.
        /// </summary>
        private static float HideSpecificMenu( XTemplateUiMenu menu, string animationOrTriggerName, float inteval, float offset = 0f )
        {
            var length = 0f;
            menu.gameObject.SetActive( true );
            var res = XTemplateUtResource.FindResource( animationOrTriggerName );
            if ( res != null )
            {
                length = menu.gameObject.Play( XTemplateUtResource.FindResource( animationOrTriggerName ).AsAnimation ).length;
            }
            else
            {
                length = XGameObject.SetAnimatorTriggerOffset( menu.gameObject, Animator.StringToHash( animationOrTriggerName ),
                                                             inteval, offset );
            }
            // This returned length is what ShowMenu passes as the offset for the incoming menu.
            menu.HideAfter( length );
            return length;
        }
    }
}
