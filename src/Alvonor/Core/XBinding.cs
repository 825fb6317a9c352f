/*
 * Reflection helpers chained as extension methods: Binding wraps a Type, Get collects its members
 * into a MembersInfo, Map pairs members with values or argument lists into a MapInfo, Bind
 * converts those values through an XIBinder or XIBinderMap, and Set, Invoke or Create applies them
 * to an instance or builds a new one. Null or empty input at any step returns null or a failed
 * InvokeInfo, so the next step in a chain also stops without throwing. MembersInfo keeps a name
 * lookup that is built on first use and cleared whenever Members is replaced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Alvonor.Core
{
	// Class ========================================================================== //
	public static class XBinding
	{
		// Public =================================================================== //
		public class BindingInfo
		{
			public BindingInfo(Type type) { Type = type; }
			public Type Type { get; set; }
		}
		public class MembersInfo : BindingInfo
		{
			public MembersInfo(Type type, IEnumerable<MemberInfo> members) : base(type) { Members = members; }
			/// <summary>
			/// Assigning Members empties both caches, so the next FindMember or GetMandatoryMembers
			/// call rebuilds them from the new sequence.
			/// </summary>
			public IEnumerable<MemberInfo> Members { get { return mMembers; } set { mMembers = value; ReleaseCache(); } }
			/// <summary>
			/// Lookup is an exact dictionary match. The cache holds each name and alias both as
			/// written and lowercased, so a lowercased query matches regardless of the member's
			/// casing, e.g. a member "Speed" is found by "Speed" or "speed" but not by "SPEED".
			/// </summary>
			public MemberInfo FindMember(string name)
			{
				UpdateCache();
				if(!mMemberChache.XAny())
					return null;
				MemberInfo minfo;
				if(mMemberChache.TryGetValue(name, out minfo))
					return minfo;
				return null;
			}
			/// <summary>
			/// Returns only members whose XBindingAttribute has a non-empty Alias and IsMandatory
			/// set.
			/// </summary>
			public IEnumerable<MemberInfo> GetMandatoryMembers()
			{
				UpdateCache();
				return mMandatoryChache;
			}

			// Private ================================================================== //
			private IEnumerable<MemberInfo> mMembers;
			private Dictionary<string, MemberInfo> mMemberChache = new Dictionary<string, MemberInfo>();
			private List<MemberInfo> mMandatoryChache = new List<MemberInfo>();
			private void ReleaseCache()
			{
				mMemberChache.Clear();
				mMandatoryChache.Clear();
			}
			/// <summary>
			/// A non-empty dictionary counts as already built. With no members the dictionary stays
			/// empty and this loop runs again on each call. When two members share a name, such as
			/// overloads, the later one overwrites the earlier key.
			/// </summary>
			private void UpdateCache()
			{
				if(mMemberChache.XAny())
					return;
				foreach(MemberInfo minfo in Members)
				{
					mMemberChache[minfo.Name] = minfo;
					mMemberChache[minfo.Name.ToLower()] = minfo;
					XBindingAttribute attr = minfo.XGetAttribute<XBindingAttribute>();
					if(attr != null && !attr.Alias.XIsNullOrEmpty())
					{
						mMemberChache[attr.Alias] = minfo;
						mMemberChache[attr.Alias.ToLower()] = minfo;
						// IsMandatory is read only inside the alias branch, so a mandatory member
						// without an alias is never listed.
						if(attr.IsMandatory)
							mMandatoryChache.Add(minfo);
					}
				}
			}
		}
		public class MapInfo : BindingInfo
		{
			public MapInfo(Type type, IEnumerable<XTuple<MemberInfo, object>> map) : base(type) { Map = map; }
			public IEnumerable<XTuple<MemberInfo, object>> Map { get; set; }
		}
		public class InvokeInfo : BindingInfo
		{
			public bool IsSucceed;
			public MethodInfo Method;
			public object Result;
			public object[] Arguments;
			public InvokeInfo(Type type) : base(type)
			{ }
			public InvokeInfo(Type type, bool issucceed) : base(type)
			{
				IsSucceed = issucceed;
			}
			public InvokeInfo(Type type, bool issucceed, MethodInfo method, object result, object[] arguments) : base(type)
			{
				IsSucceed = issucceed;
				Method = method;
				Result = result;
				Arguments = arguments;
			}
			/// <summary>
			/// Finds the parameter index by exact name and returns the matching slot of Arguments.
			/// Needs Method to be set, which happens only in the constructor that takes a method.
			/// </summary>
			public object Argument(string name)
			{
				ParameterInfo[] infos = Method.GetParameters();
				for(int i=0; i < infos.Length; ++i)
				{
					if(infos[i].Name == name)
						return Arguments[i];
				}
				return null;
			}
			/// <summary>
			/// Returns the first ref or out slot. After MethodInfo.Invoke, these slots hold the
			/// values the method wrote back.
			/// </summary>
			public object ArgumentByRef()
			{
				ParameterInfo[] infos = Method.GetParameters();
				for(int i=0; i < infos.Length; ++i)
				{
					if(infos[i].ParameterType.IsByRef || infos[i].IsOut)
						return Arguments[i];
				}
				return null;
			}
		}

		public static BindingInfo Binding(this Type type)
		{
			return new BindingInfo(type);
		}
		/// <summary>
		/// Starts from every member GetMembers returns for the flags. Asking for kinds narrows that
		/// set, and OnlyWithAttributes then keeps only members that carry XBindingAttribute. For
		/// example, Fields with OnlyWithAttributes yields just the attributed fields.
		/// </summary>
		public static MembersInfo Get(this BindingInfo info, BindingFlags flags, XBindGet get = XBindGet.Default)
		{
			MembersInfo members = new MembersInfo(info.Type, info.Type.GetMembers(flags));
			if(get.XHasFlag(XBindGet.Fields, XBindGet.Properties, XBindGet.Methods, XBindGet.Constructors))
			{
				List<MemberInfo> list = new List<MemberInfo>();
				foreach(MemberInfo member in members.Members)
				{
					if(member is FieldInfo && get.XHasFlag(XBindGet.Fields))
						list.Add(member);
					else if(member is PropertyInfo && get.XHasFlag(XBindGet.Properties))
						list.Add(member);
					else if(member is MethodInfo && get.XHasFlag(XBindGet.Methods))
						list.Add(member);
					else if(member is ConstructorInfo && get.XHasFlag(XBindGet.Constructors))
						list.Add(member);
				}
				// Going through the property setter here also resets the lookup cache.
				members.Members = list;
			}
			if(get.XHasFlag(XBindGet.OnlyWithAttributes))
				members.Members = members.Members.XWhere(m => m.XHasAttribute<XBindingAttribute>());
			return members;
		}
		/// <summary>
		/// Names that match no member are skipped without notice. With CheckMandatory, each matched
		/// member is removed from the mandatory set. Any members left are logged, yet the map is
		/// still returned. For example, with mandatory aliases "id" and "name" and input ("id", 5),
		/// only "name" is reported.
		/// </summary>
		public static MapInfo Map(this MembersInfo info, IEnumerable<XTuple<string, object>> members, XBindMap flag)
		{
			if(info == null)
				return null;
			if(!info.Members.XAny())
				return null;
			List<XTuple<MemberInfo, object>> map = new List<XTuple<MemberInfo, object>>();
			// Stays null unless CheckMandatory is set; every later use is guarded by the same flag
			// test.
			HashSet<MemberInfo> checkmandatory = null;
			if(flag.XHasFlag(XBindMap.CheckMandatory))
			{
				checkmandatory = info.GetMandatoryMembers().XToHashSet();
			}
			foreach(XTuple<string, object> tuple in members)
			{
				string name = tuple.Item1;
				if(flag.XHasFlag(XBindMap.IgnoreCase))
					name = name.ToLower();
				MemberInfo minfo = info.FindMember(name);
				if(minfo == null)
					continue;
				map.Add(new XTuple<MemberInfo, object>(minfo, tuple.Item2));
				if(flag.XHasFlag(XBindMap.CheckMandatory))
					checkmandatory.Remove(minfo);
			}
			if(flag.XHasFlag(XBindMap.CheckMandatory) && checkmandatory.Count > 0)
			{
				// The log reports the alias when the attribute is present, otherwise the member
				// name.
				checkmandatory.XForEach(m => XLog.OutError("[CORE] XBinder.Map() - Mandatory Member '{0}' was not Set on Object of Type '{1}'!", m.XHasAttribute<XBindingAttribute>() ? m.XGetAttribute<XBindingAttribute>().Alias : m.Name, info.Type.Name));
			}
			return new MapInfo(info.Type, map);
		}
		/// <summary>
		/// A null value returns null, so this overload cannot map a member to null.
		/// </summary>
		public static MapInfo Map(this MembersInfo info, string name, object value, XBindMap flag)
		{
			if(info == null)
				return null;
			if(!info.Members.XAny())
				return null;
			if(name.XIsNullOrEmpty())
				return null;
			if(value == null)
				return null;
			if(flag.XHasFlag(XBindMap.IgnoreCase))
				name = name.ToLower();
			MemberInfo minfo = info.FindMember(name);
			if(minfo == null)
				return null;
			return new MapInfo(info.Type, new List<XTuple<MemberInfo, object>>(){ new XTuple<MemberInfo, object>(minfo, value) });
		}
		/// <summary>
		/// Gives every method and constructor the same argument sequence as a candidate; Bind with
		/// an XIBinderMap then picks one.
		/// </summary>
		public static MapInfo Map(this MembersInfo info, IEnumerable<object> arguments)
		{
			if(info == null)
				return null;
			if(!info.Members.XAny())
				return null;
			List<XTuple<MemberInfo, object>> map = new List<XTuple<MemberInfo, object>>();
			foreach(MemberInfo mi in info.Members)
			{
				if(mi is MethodInfo || mi is ConstructorInfo)
					map.Add(new XTuple<MemberInfo, object>(mi, arguments));
			}
			return new MapInfo(info.Type, map);
		}
		public static MapInfo Map(this MembersInfo info, string name, object[] arguments, XBindMap flag)
		{
			if(info == null)
				return null;
			if(!info.Members.XAny())
				return null;
			if(name.XIsNullOrEmpty())
				return null;
			if(arguments == null)
				return null;
			if(flag.XHasFlag(XBindMap.IgnoreCase))
				name = name.ToLower();
			MemberInfo minfo = info.FindMember(name);
			if(minfo == null)
				return null;
			return new MapInfo(info.Type, new List<XTuple<MemberInfo, object>>(){ new XTuple<MemberInfo, object>(minfo, arguments) });
		}
		/// <summary>
		/// Converts each value to its member's value type. A binder named on the member's attribute
		/// takes precedence over the one passed in. The tuple is updated in place; when conversion
		/// yields null, the original value is kept and only an error is logged, so Set later writes
		/// the unconverted value.
		/// </summary>
		public static MapInfo Bind(this MapInfo info, XIBinder binder)
		{
			if(info == null)
				return null;
			if(!info.Map.XAny())
				return null;
			foreach(XTuple<MemberInfo, object> tuple in info.Map)
			{
				MemberInfo member = tuple.Item1;
				object value = tuple.Item2;
				XIBinder mapper = binder;
				XBindingAttribute attr = member.XGetAttribute<XBindingAttribute>();
				if(attr != null && attr.Binder != null)
					mapper = attr.Binder;
				object result = mapper.Bind(value, member.XGetValueType());
				if(result != null)
					tuple.Item2 = result;
				else
					XLog.OutError("[CORE] XBinder.Bind() - Not possible to Bind Value '{0}' of Type '{1}' to Member with name '{2}' by the Binder of Type '{3}' on Object of Type '{4}'!", value, value != null ? value.GetType() : null, member.Name, mapper.GetType().Name, info.Type.Name);
			}
			return info;
		}
		/// <summary>
		/// Tries the candidates in map order. The first one whose binder returns an array replaces
		/// the whole map with that single method and its converted arguments. If none succeeds, the
		/// map is left as it was.
		/// </summary>
		public static MapInfo Bind(this MapInfo info, XIBinderMap binder)
		{
			if(info == null)
				return null;
			if(!info.Map.XAny())
				return null;
			foreach(XTuple<MemberInfo, object> tuple in info.Map)
			{
				MethodBase method = tuple.Item1 as MethodBase;
				// Accepts any IEnumerable value, including an object[] from the named overload,
				// and copies it to an array.
				object[] args = (tuple.Item2 as IEnumerable).XCast<object>().XToArray();
				XIBinderMap mapper = binder;
				XMethodAttribute attr = method.XGetAttribute<XMethodAttribute>();
				if(attr != null && attr.BinderMap != null)
					mapper = attr.BinderMap;
				object[] result = mapper.Bind(args, method.GetParameters().XSelect(p => p.ParameterType).XToArray());
				if(result != null)
				{
					info.Map = new List<XTuple<MemberInfo, object>>(){ new XTuple<MemberInfo, object>(method, result) };
					return info;
				}
			}
			if(info.Map.XAny())
				XLog.OutError("[CORE] XBinder.Bind() - Not possible to Bind any Methods of Type '{0}' to provided Arguments!", info.Type.Name);
			return info;
		}
		/// <summary>
		/// Writes each mapped value to the instance through XSetValue, in map order.
		/// </summary>
		public static void Set(this MapInfo info, object instance)
		{
			if(info == null)
				return;
			if(!info.Map.XAny())
				return;
			if(instance == null)
				return;
			foreach(XTuple<MemberInfo, object> tuple in info.Map)
			{
				MemberInfo member = tuple.Item1;
				object value = tuple.Item2;
				member.XSetValue(instance, value);
			}
		}
		public static InvokeInfo Invoke(this MapInfo info, object instance)
		{ object result; object[] arguments; return info.Invoke(instance, out result, out arguments); }
		/// <summary>
		/// Only the first map entry is used, and it must be a MethodInfo, so a constructor entry
		/// reports failure here. When Item2 is not an object[], the method is invoked with no
		/// arguments. The out arguments value is the same array passed to Invoke, so ref and out
		/// results can be read from it.
		/// </summary>
		public static InvokeInfo Invoke(this MapInfo info, object instance, out object result, out object[] arguments)
		{
			result = null;
			arguments = null;
			if(info == null)
				return new InvokeInfo(null, false);
			if(!info.Map.XAny())
				return new InvokeInfo(info.Type, false);
			XTuple<MemberInfo, object> tuple = info.Map.XFirstOrDefault();
			if(tuple == null)
				return new InvokeInfo(info.Type, false);
			MethodInfo method = tuple.Item1 as MethodInfo;
			if(method == null)
				return new InvokeInfo(info.Type, false);
			object[] args = tuple.Item2 as object[];
			if(args != null)
			{
				result = method.Invoke(instance, args);
				arguments = args;
			}
			else
			{
				result = method.Invoke(instance, null);
			}
			return new InvokeInfo(info.Type, true, method, result, args);
		}
		/// <summary>
		/// Only the first entry is used, and it must be a ConstructorInfo. An Item2 that is not an
		/// object[] becomes null, which invokes the constructor with no arguments.
		/// </summary>
		public static object Create(this MapInfo info)
		{
			if(info == null)
				return null;
			if(!info.Map.XAny())
				return null;
			XTuple<MemberInfo, object> tuple = info.Map.XFirstOrDefault();
			if(tuple == null)
				return null;
			ConstructorInfo constructor = tuple.Item1 as ConstructorInfo;
			if(constructor == null)
				return null;
			object[] args = tuple.Item2 as object[];
			return constructor.Invoke(args);
		}
		/// <summary>
		/// Leaves result unchanged when obj is null. Otherwise the explicit cast throws
		/// InvalidCastException if obj is not a TResult.
		/// </summary>
		public static void SetIfNotNull<TResult>(this object obj, ref TResult result)
		{
			if(obj != null)
				result = (TResult)obj;
		}
	}
}
