/*
 * XCast decides whether a value of one runtime type can become another type, and performs that
 * conversion, in four widening tiers. Parse covers strings, enums and TryParse methods. Implicit
 * covers identity, assignability, the numeric tables and op_Implicit. Explicit adds any numeric
 * pair and op_Explicit. Convert adds IConvertible and parsing. Each Cast method first calls its
 * matching CanCast method, which also fills the static reflection caches that the Cast methods
 * only read. Cast methods return null for null input, refused pairs and most caught failures, and
 * log conversion exceptions through XLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Alvonor.Core {
	public static class XCast {
		/// <summary>
		/// Widening table: for a source TypeCode, the target codes CanCastImplicit accepts on type
		/// alone, with no value check. CastImplicit converts these with Convert.ChangeType, which
		/// can still throw for an entry whose value does not fit. For example, a byte 200 sent to
		/// SByte throws OverflowException, which is caught and logged, and null is returned. Keys
		/// with empty sets, such as Char or String, have no numeric route.
		/// </summary>
		private static readonly Dictionary<TypeCode, HashSet<TypeCode>> ImplicitNumericConversions = new Dictionary<TypeCode, HashSet<TypeCode>> {
			{ TypeCode.Boolean, new HashSet<TypeCode> () },
			{ TypeCode.Byte, new HashSet<TypeCode> { TypeCode.Decimal, TypeCode.Double, TypeCode.Single, TypeCode.Int32, TypeCode.Int64, TypeCode.UInt16, TypeCode.UInt32, TypeCode.UInt64, TypeCode.SByte, TypeCode.Int16 } },
			{ TypeCode.Char, new HashSet<TypeCode> () },
			{ TypeCode.DateTime, new HashSet<TypeCode> () },
			{ TypeCode.DBNull, new HashSet<TypeCode> () },
			{ TypeCode.Decimal, new HashSet<TypeCode> () },
			{ TypeCode.Double, new HashSet<TypeCode> () },
			{ TypeCode.Empty, new HashSet<TypeCode> () },
			{ TypeCode.Int16, new HashSet<TypeCode> { TypeCode.Single, TypeCode.Int32, TypeCode.Int64, TypeCode.Double, TypeCode.Decimal } },
			{ TypeCode.Int32, new HashSet<TypeCode> { TypeCode.Int64, TypeCode.Double, TypeCode.Single, TypeCode.Decimal } },
			{ TypeCode.Int64, new HashSet<TypeCode> { TypeCode.Double, TypeCode.Decimal } },
			{ TypeCode.SByte, new HashSet<TypeCode> { TypeCode.Decimal, TypeCode.Double, TypeCode.Single, TypeCode.Int32, TypeCode.Int64, TypeCode.UInt32, TypeCode.UInt64, TypeCode.SByte, TypeCode.Int16 } },
			{ TypeCode.Single, new HashSet<TypeCode> { TypeCode.Double, TypeCode.Decimal } },
			{ TypeCode.String, new HashSet<TypeCode> () },
			{ TypeCode.UInt16, new HashSet<TypeCode> { TypeCode.Single, TypeCode.Int32, TypeCode.UInt32, TypeCode.Int64, TypeCode.UInt64, TypeCode.Double, TypeCode.Decimal, TypeCode.SByte } },
			{ TypeCode.UInt32, new HashSet<TypeCode> { TypeCode.Int64, TypeCode.UInt64, TypeCode.Double, TypeCode.Single, TypeCode.Decimal } },
			{ TypeCode.UInt64, new HashSet<TypeCode> { TypeCode.Single, TypeCode.Double, TypeCode.Decimal } }
		};
		/// <summary>
		/// Narrowing table: pairs CanCastImplicit accepts on type alone, but CastImplicit only
		/// converts them when IsNarrowingNumericConversionPossible passes for the actual value. An
		/// Int32 42 sent to Byte gives 42. An Int32 300 fails the check (300 &gt; 255), so
		/// CastImplicit falls through to the operator caches and returns null.
		/// </summary>
		private static readonly Dictionary<TypeCode, HashSet<TypeCode>> ImplicitNarrowingNumericConversions = new Dictionary<TypeCode, HashSet<TypeCode>> {
			{ TypeCode.Boolean, new HashSet<TypeCode> () },
			{ TypeCode.Byte, new HashSet<TypeCode> () },
			{ TypeCode.Char, new HashSet<TypeCode> () },
			{ TypeCode.DateTime, new HashSet<TypeCode> () },
			{ TypeCode.DBNull, new HashSet<TypeCode> () },
			{ TypeCode.Decimal, new HashSet<TypeCode> { TypeCode.Double, TypeCode.Single } },
			{ TypeCode.Double, new HashSet<TypeCode> () },
			{ TypeCode.Empty, new HashSet<TypeCode> () },
			{ TypeCode.Int16, new HashSet<TypeCode> { TypeCode.Byte, TypeCode.SByte, TypeCode.UInt16, TypeCode.UInt32, TypeCode.UInt64 } },
			{ TypeCode.Int32, new HashSet<TypeCode> { TypeCode.Byte, TypeCode.SByte, TypeCode.Int16, TypeCode.UInt16, TypeCode.UInt32, TypeCode.UInt64 } },
			{ TypeCode.Int64, new HashSet<TypeCode> { TypeCode.Byte, TypeCode.SByte, TypeCode.Int16, TypeCode.Int32, TypeCode.Single, TypeCode.UInt16, TypeCode.UInt32, TypeCode.UInt64 } },
			{ TypeCode.SByte, new HashSet<TypeCode> { TypeCode.Byte, TypeCode.UInt16 } },
			{ TypeCode.Single, new HashSet<TypeCode> { TypeCode.Double } },
			{ TypeCode.String, new HashSet<TypeCode> () },
			{ TypeCode.UInt16, new HashSet<TypeCode> { TypeCode.Byte, TypeCode.Int16 } },
			{ TypeCode.UInt32, new HashSet<TypeCode> { TypeCode.Byte, TypeCode.SByte, TypeCode.Int16, TypeCode.Int32, TypeCode.UInt16, TypeCode.UInt32 } },
			{ TypeCode.UInt64, new HashSet<TypeCode> { TypeCode.Byte, TypeCode.SByte, TypeCode.Int16, TypeCode.Int32, TypeCode.Int64, TypeCode.UInt16, TypeCode.UInt32 } }
		};
		/// <summary>
		/// These four groups choose the branch in IsNarrowingNumericConversionPossible. Decimal,
		/// Double and Single appear in SignedTypes as well as FractionalTypes.
		/// </summary>
		private static readonly HashSet<TypeCode> FractionalTypes = new HashSet<TypeCode> { TypeCode.Decimal, TypeCode.Double, TypeCode.Single };
		private static readonly HashSet<TypeCode> IntegerTypes = new HashSet<TypeCode> { TypeCode.Byte, TypeCode.Int16, TypeCode.Int32, TypeCode.Int64, TypeCode.SByte, TypeCode.UInt16, TypeCode.UInt32, TypeCode.UInt64 };
		private static readonly HashSet<TypeCode> SignedTypes = new HashSet<TypeCode> { TypeCode.Decimal, TypeCode.Double, TypeCode.Int16, TypeCode.Int32, TypeCode.Int64, TypeCode.SByte, TypeCode.Single };
		private static readonly HashSet<TypeCode> UnsignedTypes = new HashSet<TypeCode> { TypeCode.Byte, TypeCode.UInt16, TypeCode.UInt32, TypeCode.UInt64 };
		/// <summary>
		/// Any pair of codes both in this set counts as explicitly castable, and Convert.ChangeType
		/// does the work. Boolean to Int32 gives 1, while Char to Double throws
		/// InvalidCastException, which CastExplicit catches and logs before returning null.
		/// </summary>
		private static readonly HashSet<TypeCode> ExplicitNumericConversions = new HashSet<TypeCode> { TypeCode.Boolean, TypeCode.Byte, TypeCode.Char, TypeCode.Decimal, TypeCode.Double, TypeCode.Empty, TypeCode.Int16, TypeCode.Int32, TypeCode.Int64, TypeCode.SByte, TypeCode.Single, TypeCode.UInt16, TypeCode.UInt32, TypeCode.UInt64 };
		/// <summary>
		/// Keyed by target type, holding its public static TryParse(string, out T) or null when
		/// there is none. A stored null stops the reflection lookup from being repeated. Only
		/// CanCastParse writes this cache.
		/// </summary>
		private static readonly Dictionary<Type, MethodInfo> TryParseCache = new Dictionary<Type, MethodInfo> ();
		/// <summary>
		/// Per declaring type, its public static op_Implicit methods that take that type, keyed by
		/// return type; the To caches hold those that return the declaring type, keyed by parameter
		/// type. CastImplicit only reads these, so CanCastImplicit must have filled them first.
		/// </summary>
		private static readonly Dictionary<Type, Dictionary<Type, MethodInfo>> ImplicitConvertionCache = new Dictionary<Type, Dictionary<Type, MethodInfo>> ();
		private static readonly Dictionary<Type, Dictionary<Type, MethodInfo>> ImplicitConvertionToCache = new Dictionary<Type, Dictionary<Type, MethodInfo>> ();
		/// <summary>
		/// Same layout as the implicit caches, but for op_Explicit. Only CanCastExplicit fills
		/// these, and CastExplicit reads them.
		/// </summary>
		private static readonly Dictionary<Type, Dictionary<Type, MethodInfo>> ExplicitConvertionCache = new Dictionary<Type, Dictionary<Type, MethodInfo>> ();
		private static readonly Dictionary<Type, Dictionary<Type, MethodInfo>> ExplicitConvertionToCache = new Dictionary<Type, Dictionary<Type, MethodInfo>> ();
		/// <summary>
		/// Determines whether can cast parse the specified From To.
		/// </summary>
		/// <returns>true if can cast parse</returns>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		public static bool CanCastParse (Type from, Type to) {
			if (from == null || to == null) {
				return false;
			}

			// A string target is swapped in below, so string-to-string must be answered before
			// that swap.
			if (from == typeof (string) && to == typeof (string)) {
				return true;
			}

			// Any enum target is accepted whatever the source, because CastParse hands
			// from.ToString() to Enum.Parse and only learns at that point whether the text fits.
			if (to.IsEnum) {
				return true;
			}

			// When the target is string, the source type is tested in its place. For
			// CanCastParse(typeof(int), typeof(string)), the check below sees int and returns
			// true.
			if (to == typeof (string)) {
				Type _tmp = from;
				from = to;
				to = _tmp;
			}

			// Numeric types, as judged by XNumber.IsNumber, are accepted without looking for a
			// TryParse method.
			if (XNumber.IsNumber (to)) {
				return true;
			}

			MethodInfo tryparse;
			if (!XCast.TryParseCache.TryGetValue (to, out tryparse)) {
				// Only an exact TryParse(string, ref T) signature matches, and the result is
				// cached even when null.
				tryparse = to.GetMethod ("TryParse", new Type[] { typeof (string), to.MakeByRefType () });

				XCast.TryParseCache [to] = tryparse;
			}

			return tryparse != null;
		}
		/// <summary>
		/// Determines whether can cast implicit the specified From To.
		/// </summary>
		/// <returns><c>true</c> if can cast implicit the specified From To; otherwise, <c>false</c>.</returns>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		public static bool CanCastImplicit (Type from, Type to) {
			if (from == null || to == null) {
				return false;
			}
			if (from == to) {
				return true;
			}
			if (to == typeof (object)) {
				return true;
			}
			if (from == typeof (object)) {
				return false;
			}
			// Covers base classes, implemented interfaces and other reference or boxing
			// assignments.
			if (to.IsAssignableFrom (from)) {
				return true;
			}

			HashSet<TypeCode> value;
			if (XCast.ImplicitNumericConversions.TryGetValue (Type.GetTypeCode (from), out value) && value.Contains (Type.GetTypeCode (to))) {
				return true;
			}
			// Narrowing pairs are accepted on type alone. The value check happens later, in
			// CastImplicit.
			if (XCast.ImplicitNarrowingNumericConversions.TryGetValue (Type.GetTypeCode (from), out value) && value.Contains (Type.GetTypeCode (to))) {
				return true;
			}

			Dictionary<Type, MethodInfo> methodsFrom;
			if (!XCast.ImplicitConvertionCache.TryGetValue (from, out methodsFrom)) {
				// Operators declared on the source type whose first parameter is exactly that
				// type, keyed by return type. CastImplicit looks up the target here.
				methodsFrom = from.GetMethods (BindingFlags.Static | BindingFlags.Public).Where (mi => mi.Name == "op_Implicit" && mi.GetParameters () [0].ParameterType == from).ToDictionary (mi => mi.ReturnType, mi => mi);

				XCast.ImplicitConvertionCache [from] = methodsFrom;
			}
			Dictionary<Type, MethodInfo> methodsTo;
			if (!XCast.ImplicitConvertionToCache.TryGetValue (to, out methodsTo)) {
				// Operators declared on the target type that return it, keyed by parameter type.
				// Together with the source cache, this finds an operator declared on either side.
				methodsTo = to.GetMethods (BindingFlags.Static | BindingFlags.Public).Where (mi => mi.Name == "op_Implicit" && mi.ReturnType == to).ToDictionary (mi => mi.GetParameters () [0].ParameterType, mi => mi);

				XCast.ImplicitConvertionToCache [to] = methodsTo;
			}

			if (methodsFrom.ContainsKey (to)) {
				return true;
			}
			if (methodsTo.ContainsKey (from)) {
				return true;
			}

			return false;
		}
		/// <summary>
		/// Determines whether can cast explicit the specified from to.
		/// </summary>
		/// <returns>true if can cast explicit</returns>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		public static bool CanCastExplicit (Type from, Type to) {
			if (from == null || to == null) {
				return false;
			}

			// Anything implicit also counts as explicit. When this returns early, the explicit
			// caches are not filled for the pair, and CastExplicit then relies on CastImplicit
			// instead.
			if (XCast.CanCastImplicit (from, to)) {
				return true;
			}

			// Any two codes in the numeric set pass, with no range or value check. Overflow is
			// left to Convert.ChangeType in CastExplicit.
			if (XCast.ExplicitNumericConversions.Contains (Type.GetTypeCode (from)) && XCast.ExplicitNumericConversions.Contains (Type.GetTypeCode (to))) {
				return true;
			}

			Dictionary<Type, MethodInfo> methodsFrom;
			if (!XCast.ExplicitConvertionCache.TryGetValue (from, out methodsFrom)) {
				methodsFrom = from.GetMethods (BindingFlags.Static | BindingFlags.Public).Where (mi => mi.Name == "op_Explicit" && mi.GetParameters () [0].ParameterType == from).ToDictionary (mi => mi.ReturnType, mi => mi);

				XCast.ExplicitConvertionCache [from] = methodsFrom;
			}
			Dictionary<Type, MethodInfo> methodsTo;
			if (!XCast.ExplicitConvertionToCache.TryGetValue (to, out methodsTo)) {
				methodsTo = to.GetMethods (BindingFlags.Static | BindingFlags.Public).Where (mi => mi.Name == "op_Explicit" && mi.ReturnType == to).ToDictionary (mi => mi.GetParameters () [0].ParameterType, mi => mi);

				XCast.ExplicitConvertionToCache [to] = methodsTo;
			}

			if (methodsFrom.ContainsKey (to)) {
				return true;
			}
			if (methodsTo.ContainsKey (from)) {
				return true;
			}

			return false;
		}
		/// <summary>
		/// Determines whether can cast convert the specified from to.
		/// </summary>
		/// <returns>true if can cast convert</returns>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		public static bool CanCastConvert (Type from, Type to) {
			if (from == null || to == null) {
				return false;
			}

			if (XCast.CanCastExplicit (from, to)) {
				return true;
			}

			// Any IConvertible source is accepted whatever the target. A true result only means
			// CastConvert will try, and Convert.ChangeType may still throw there, where the
			// exception is caught and logged.
			if (typeof (IConvertible).IsAssignableFrom (from)) {
				return true;
			}
			if (from == typeof (string)) {
				if (XNumber.IsNumber (to)) {
					return true;
				}
			}

			if (XCast.CanCastParse (from, to)) {
				return true;
			}

			return false;
		}
		/// <summary>
		/// Casts the parse.
		/// </summary>
		/// <returns>The parse.</returns>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		public static object CastParse (object from, Type to) {
			if (from == null || to == null) {
				return null;
			}

			// Calling CanCastParse here also fills TryParseCache, which the TryParse branch below
			// reads.
			if (XCast.CanCastParse (from.GetType (), to)) {
				if (to.IsEnum) {
					try {
						// Case is ignored, so the text "red" matches a member named Red. A failed
						// parse is logged and turned into null.
						return Enum.Parse (to, from.ToString (), true);
					} catch {
						XLog.OutError ("[CORE] XCast.CastParse() exception: not possible to parse Object '{0}' with value '{1}' to Type '{2}'", from.GetType ().Name, from.ToString (), to.Name);
						return null;
					}
				} else if (from is string && to == typeof (string)) {
					return from;
				} else if (from is string && XNumber.IsNumber (from) && XNumber.IsNumber (to)) {
					string _str = from as string;
					// If XNumber.AsNumber yields a number object, that is converted. Otherwise the
					// string is handed to Convert.ChangeType, which parses the text. No try block
					// surrounds either call, so their exceptions reach the caller.
					object _number = XNumber.AsNumber (_str);
					if (_number != null) {
						return Convert.ChangeType (_number, to);
					} else {
						return Convert.ChangeType (_str, to);
					}
				} else if (from is string && XCast.TryParseCache.ContainsKey (to)) {
					// MethodInfo.Invoke writes out parameters back into the argument array, so
					// slot 1 holds the parsed value once the call returns.
					object[] _argv = { from, null };
					bool _success = (bool) XCast.TryParseCache [to].Invoke (null, _argv);
					if (_success) {
						return _argv [1];
					} else {
						return null;
					}
				}
			}

			// Every other case ends here, including a non-string source whose target has a
			// TryParse method.
			return null;
		}
		/// <summary>
		/// Casts the implicit.
		/// </summary>
		/// <returns>The implicit.</returns>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		public static object CastImplicit (object from, Type to) {
			if (from == null || to == null) {
				return null;
			}
			
			// CanCastImplicit must run first, because it fills the op_Implicit caches that the
			// lookups further down only read.
			if (XCast.CanCastImplicit (from.GetType (), to)) {
				if (from.GetType () == to) {
					return from;
				} else if (to == typeof (object)) {
					return from;
				} else if (from.GetType () == typeof (object)) {
					return null;
				} else if (to.IsAssignableFrom (from.GetType ())) {
					return from;
				} else {
					try {
						HashSet<TypeCode> value;
						// Widening pairs are converted directly.
						if (XCast.ImplicitNumericConversions.TryGetValue (Type.GetTypeCode (from.GetType ()), out value) && value.Contains (Type.GetTypeCode (to))) {
							return Convert.ChangeType (from, to);
						}
						// Narrowing pairs convert only if the value fits. An Int64 1000 sent to
						// Int16 converts, while 70000 skips this line and falls through to the
						// operator lookups.
						if (XCast.ImplicitNarrowingNumericConversions.TryGetValue (Type.GetTypeCode (from.GetType ()), out value) && value.Contains (Type.GetTypeCode (to)) && XCast.IsNarrowingNumericConversionPossible (from, to)) {
							return Convert.ChangeType (from, to);
						}
					} catch {
						XLog.OutError ("[CORE] XCast.CastImplicit() exception: not possible to convert Object '{0}' with value '{1}' to Type '{2}'", from.GetType ().Name, from.ToString (), to.Name);
						return null;
					}

					MethodInfo miFrom;
					Dictionary<Type, MethodInfo> methodsFrom;
					if (XCast.ImplicitConvertionCache.TryGetValue (from.GetType (), out methodsFrom) && methodsFrom.TryGetValue (to, out miFrom)) {
						// The operator is static, so no instance is passed.
						return miFrom.Invoke (null, new [] { from });
					}
					MethodInfo miTo;
					Dictionary<Type, MethodInfo> methodsTo;
					if (XCast.ImplicitConvertionToCache.TryGetValue (to, out methodsTo) && methodsTo.TryGetValue (from.GetType (), out miTo)) {
						// Invoke ignores the first argument for a static method, so passing to has
						// no effect.
						return miTo.Invoke (to, new [] { from });
					}
				}
			}

			// Also reached when a narrowing value does not fit and neither type declares a
			// matching operator.
			return null;
		}
		/// <summary>
		/// Casts the explicit.
		/// </summary>
		/// <returns>The explicit.</returns>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		public static object CastExplicit (object from, Type to) {
			if (from == null || to == null) {
				return null;
			}

			if (XCast.CanCastExplicit (from.GetType (), to)) {
				try {
					if (XCast.ExplicitNumericConversions.Contains (Type.GetTypeCode (from.GetType ())) && XCast.ExplicitNumericConversions.Contains (Type.GetTypeCode (to))) {
						// Convert.ChangeType rounds rather than truncates fractional sources, so
						// 3.7 becomes 4 as an Int32. An overflow is caught below and gives null.
						return Convert.ChangeType (from, to);
					}
				} catch {
					XLog.OutError ("[CORE] XCast.CastExplicit() exception: not possible to convert Object '{0}' with value '{1}' to Type '{2}'", from.GetType ().Name, from.ToString (), to.Name);
					return null;
				}

				// Non-numeric pairs try the implicit route first. A null result from an operator
				// is treated the same as a failure and moves on to op_Explicit.
				object implicict = XCast.CastImplicit (from, to);
				if (implicict != null) {
					return implicict;
				}

				MethodInfo miFrom;
				Dictionary<Type, MethodInfo> methodsFrom;
				// These caches are filled only when CanCastExplicit got past its implicit check,
				// which is the only case in which this lookup is needed.
				if (XCast.ExplicitConvertionCache.TryGetValue (from.GetType (), out methodsFrom) && methodsFrom.TryGetValue (to, out miFrom)) {
					return miFrom.Invoke (null, new [] { from });
				}
				MethodInfo miTo;
				Dictionary<Type, MethodInfo> methodsTo;
				if (XCast.ExplicitConvertionToCache.TryGetValue (to, out methodsTo) && methodsTo.TryGetValue (from.GetType (), out miTo)) {
					return miTo.Invoke (to, new [] { from });
				}
			}
			return null;
		}
		/// <summary>
		/// Casts the convert.
		/// </summary>
		/// <returns>The convert.</returns>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		public static object CastConvert (object from, Type to) {
			if (from == null || to == null) {
				return null;
			}

			if (XCast.CanCastConvert (from.GetType (), to)) {
				// The tiers run from strictest to loosest: explicit cast, then parsing, then a
				// plain Convert.ChangeType. The first non-null result wins.
				object explicitCast = XCast.CastExplicit (from, to);
				if (explicitCast != null) {
					return explicitCast;
				}
				// CastParse is called outside the try block, so an exception from its numeric
				// branch reaches the caller.
				object parse = XCast.CastParse (from, to);
				if (parse != null) {
					return parse;
				}
				try {
					// This is the last resort, for IConvertible sources such as a DateTime sent to
					// string. Failures are logged and end in null.
					if (typeof (IConvertible).IsAssignableFrom (from.GetType ())) {
						return Convert.ChangeType (from, to);
					}
				} catch {
					XLog.OutError ("[CORE] XCast.CastConvert() exception: not possible to convert Object '{0}' with value '{1}' to Type '{2}'", from.GetType ().Name, from.ToString (), to.Name);
				}
			}

			return null;
		}
		/// <summary>
		/// Determines whether is narrowing numeric conversion possible the specified from to.
		/// </summary>
		/// <returns>true if is narrowing numeric conversion possible otherwise, false</returns>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		private static bool IsNarrowingNumericConversionPossible (object from, Type to) {
			if (from == null || to == null) {
				return false;
			}
			if (from.GetType () == to) {
				return true;
			}

			TypeCode fromTypeCode = Type.GetTypeCode (from.GetType ());
			TypeCode toTypeCode = Type.GetTypeCode (to);

			if (XCast.IntegerTypes.Contains (fromTypeCode)) {
				if (XCast.IntegerTypes.Contains (toTypeCode)) {
					if (XCast.SignedTypes.Contains (fromTypeCode)) {
						if (XCast.SignedTypes.Contains (toTypeCode)) {
							// Only the upper bound is compared, so an Int32 -5 sent to Int16
							// passes (-5 <= 32767). A value below the target minimum passes too,
							// and its overflow then appears as the exception caught in
							// CastImplicit.
							Int64 _from = Convert.ToInt64 (from);
							Int64 _toMax = Convert.ToInt64 (XCast.GetMaxValue (to));

							return _from <= _toMax;
						} else if (XCast.UnsignedTypes.Contains (toTypeCode)) {
							// Negative values never fit an unsigned target. Int16 -1 sent to Byte
							// is false, while Int32 200 sent to Byte compares 200 <= 255 and is
							// true.
							Int64 _fromN = Convert.ToInt64 (from);
							if (_fromN >= 0) {
								UInt64 _from = Convert.ToUInt64 (from);
								UInt64 _toMax = Convert.ToUInt64 (XCast.GetMaxValue (to));

								return _from <= _toMax;
							} else {
								return false;
							}
						} else {
							return false;
						}
					} else if (XCast.UnsignedTypes.Contains (fromTypeCode)) {
						if (XCast.SignedTypes.Contains (toTypeCode)) {
							// The signed maximum is widened to UInt64 for the comparison. UInt32
							// 40000 sent to Int16 compares 40000 > 32767 and is false.
							UInt64 _from = Convert.ToUInt64 (from);
							UInt64 _toMax = Convert.ToUInt64 (XCast.GetMaxValue (to));

							return _from <= _toMax;
						} else if (XCast.UnsignedTypes.Contains (toTypeCode)) {
							UInt64 _from = Convert.ToUInt64 (from);
							UInt64 _toMax = Convert.ToUInt64 (XCast.GetMaxValue (to));
							UInt64 _toMin = Convert.ToUInt64 (XCast.GetMinValue (to));

							return _toMin <= _from && _from <= _toMax;
						} else {
							return false;
						}
					} else {
						return false;
					}
				} else if (XCast.FractionalTypes.Contains (toTypeCode)) {
					return true;
				} else {
					return false;
				}
			} else if (XCast.FractionalTypes.Contains (fromTypeCode)) {
				if (XCast.IntegerTypes.Contains (toTypeCode)) {
					// Only whole values qualify. 12.5m fails the modulo test, while 12m within the
					// target range is re-checked through the integer branch after conversion to
					// Int64.
					if (fromTypeCode == TypeCode.Decimal) {
						Decimal _fromN = Convert.ToDecimal (from);
						if (_fromN % 1 == 0) {
							Decimal _toMax = Convert.ToDecimal (XCast.GetMaxValue (to));
							Decimal _toMin = Convert.ToDecimal (XCast.GetMinValue (to));

							if (_toMin <= _fromN && _fromN <= _toMax) {
								if (XCast.SignedTypes.Contains (fromTypeCode)) {
									return XCast.IsNarrowingNumericConversionPossible (Convert.ToInt64 (_fromN), to);
								} else {
									return XCast.IsNarrowingNumericConversionPossible (Convert.ToUInt64 (_fromN), to);
								}
							}
						}
					} else {
						// Single and Double follow the same rule in double arithmetic. For
						// example, 3.0 sent to Byte passes the range test and recurses as Int64 3.
						Double _fromN = Convert.ToDouble (from);
						if (_fromN % 1 == 0) {
							Double _toMax = Convert.ToDouble (XCast.GetMaxValue (to));
							Double _toMin = Convert.ToDouble (XCast.GetMinValue (to));

							if (_toMin <= _fromN && _fromN <= _toMax) {
								if (XCast.SignedTypes.Contains (fromTypeCode)) {
									return XCast.IsNarrowingNumericConversionPossible (Convert.ToInt64 (_fromN), to);
								} else {
									return XCast.IsNarrowingNumericConversionPossible (Convert.ToUInt64 (_fromN), to);
								}
							}
						}
					}
				} else if (XCast.FractionalTypes.Contains (toTypeCode)) {
					// Single to Double is always accepted, and Single to Decimal never is. A
					// Decimal source is compared, as a double, with the Single or Double range. A
					// Double source is refused.
					if (fromTypeCode == TypeCode.Single && toTypeCode == TypeCode.Double) {
						return true;
					} else if (fromTypeCode == TypeCode.Single && toTypeCode == TypeCode.Decimal) {
						return false;
					} else if (fromTypeCode == TypeCode.Decimal) {
						Double _from = Convert.ToDouble (from);
						Double _toMax = Convert.ToDouble (XCast.GetMaxValue (to));
						Double _toMin = Convert.ToDouble (XCast.GetMinValue (to));

						return _toMin <= _from && _from <= _toMax;
					} else {
						return false;
					}
				} else {
					return false;
				}
			} else {
				return false;
			}

			// Reached when a fractional value is not whole or lies outside the target integer
			// range, since those branches do not return.
			return false;
		}
		/// <summary>
		/// Gets the max value.
		/// </summary>
		/// <returns>The max value.</returns>
		/// <param name="type">Type.</param>
		private static object GetMaxValue (Type type) {
			// Reads the public static MaxValue member that the primitive numeric types declare.
			// For a type without it, GetField returns null and GetValue throws
			// NullReferenceException.
			return type.GetField ("MaxValue", BindingFlags.Public | BindingFlags.Static).GetValue (null);
		}
		/// <summary>
		/// Gets the minimum value.
		/// </summary>
		/// <returns>The minimum value.</returns>
		/// <param name="type">Type.</param>
		private static object GetMinValue (Type type) {
			// Same lookup as GetMaxValue, for MinValue. The unsigned and fractional branches use
			// it for their lower bound.
			return type.GetField ("MinValue", BindingFlags.Public | BindingFlags.Static).GetValue (null);
		}
	}
}
