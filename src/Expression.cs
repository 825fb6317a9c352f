/*
 * Lets expression components be created on a template's GameObject, and splits expression text
 * into literals for parsing. Create adds an ExpressionBase and, when given text, initializes it.
 * Interpreter keeps a cursor over the literals, with tests that classify the current literal and
 * factories that add the matching ExpressionBase subclass to the owner's GameObject. Parameter and
 * command names sit in static caches that the first Interpreter fills and all later ones share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Reflection;

public static class Expression
{
	public static IExpression Create(TemplateBase template, string expression)
	{
		// Each call adds a new component, so two Create calls on one template give two separate
		// expressions.
		ExpressionBase expressionBase = template.gameObject.AddComponent<ExpressionBase>();
		expressionBase.Initialize(template, expression);
		return expressionBase;
	}

	/// <summary>
	/// Unlike the overload above, this one does not call Initialize, so the component is left
	/// without parsed text.
	/// </summary>
	public static IExpression Create(TemplateBase template)
	{
		return template.gameObject.AddComponent<ExpressionBase>();
	}

	public static void Log(this IExpression expression)
	{
		ExpressionBase expressionBase = expression as ExpressionBase;
		if (expressionBase != null) {
			expressionBase.Log();
		}
	}

	public class Interpreter
	{
		private TemplateBase mOwner;
		private List<string> mLiterals = new List<string>();
		private int mIndex;

		public Interpreter(TemplateBase owner, string expression)
		{
			mOwner = owner;

			mLiterals.AddRange(expression.Separate(new string[]{"{", "(", "[", "}", ")", "]", ",", ";", "'" }));

			// Both caches must be filled before any Is or As test reads them. Reset then puts the
			// cursor on the first literal.
			PrepareParameters();
			PrepareCommands();
			Reset();
		}

		public IEnumerable<string> Literals { get { return mLiterals; } }
		public string Next { get { return GetLiteral(mIndex+1); } }
		public string Current { get { return GetLiteral(mIndex); } }
		public string Prev { get { return GetLiteral(mIndex-1); } }

		public bool MoveNext()
		{
			// A step past the end is undone, so after a failed call Current still returns the last
			// literal.
			++mIndex;
			if (mIndex >= mLiterals.Count()) {
				--mIndex;
				return false;
			}
			return true;
		}

		public bool MovePrev()
		{
			--mIndex;
			if (mIndex < 0) {
				++mIndex;
				return false;
			}
			return true;
		}

		public void Reset()
		{
			mIndex = 0;
		}

		public bool IsBoolean()
		{
			return Current.IsBoolean();
		}

		public bool IsInteger()
		{
			return Current.IsInteger();
		}

		public bool IsFloat()
		{
			return Current.IsFloat();
		}

		public bool IsString()
		{
			return Current.Contains("'");
		}

		public bool IsParameter()
		{
			return mParameters.ContainsKey(Current);
		}

		public bool IsCommand()
		{
			// The type name is rebuilt, with dots dropped and the text lower-cased, to match the
			// keys PrepareCommands stores. For example, the literal "Add." becomes
			// "expressioncommandadd".
			return mCommands.Contains(("ExpressionCommand" + Current.Replace(".", string.Empty).Trim()).ToLower());
		}

		public bool IsArrayEnter()
		{
			return Current.Contains("{") || Current.Contains("(") || Current.Contains("[");
		}

		public bool IsArrayExit()
		{
			return Current.Contains("}") || Current.Contains(")") || Current.Contains("]");
		}

		public bool IsDelimiter()
		{
			return Current.Contains(",") || Current.Contains(";");
		}

		public bool IsEmpty()
		{
			// A literal made only of spaces counts as empty. So does a zero-length one, such as
			// the value read past either end.
			return Current.Where(c => c == ' ').Count() == Current.Length;
		}

		public bool IsOperator()
		{
			return false;
		}

		public object AsBoolean()
		{
			return Current.AsBoolean();
		}

		public object AsInteger()
		{
			return Current.AsInteger();
		}

		public object AsFloat()
		{
			return Current.AsFloat();
		}

		public object AsString()
		{
			return Current;
		}

		public IParameter AsParameter()
		{
			if (mParameters.ContainsKey(Current)) {
				// Several templates may share a name; only the first one found is returned.
				return mParameters[Current].First();
			}
			return null;
		}

		public ExpressionBase CreateBoolean()
		{
			// Boolean, integer and float all use the same constant node, which works out the type
			// itself while parsing.
			return mOwner.gameObject.AddComponent<ExpressionBaseConstant>();
		}

		public ExpressionBase CreateInteger()
		{
			return mOwner.gameObject.AddComponent<ExpressionBaseConstant>();
		}

		public ExpressionBase CreateFloat()
		{
			return mOwner.gameObject.AddComponent<ExpressionBaseConstant>();
		}

		public ExpressionBase CreateString()
		{
			return mOwner.gameObject.AddComponent<ExpressionBaseString>();
		}

		public ExpressionBase CreateParameter()
		{
			return mOwner.gameObject.AddComponent<ExpressionBaseParameter>();
		}

		public ExpressionBase CreateCommand()
		{
			// Reflection.GetType lower-cases the name, so this lookup ignores case as IsCommand does.
			Type type = Reflection.GetType("ExpressionCommand" + Current.Replace(".", string.Empty).Trim());
			return mOwner.gameObject.AddComponent(type) as ExpressionBase;
		}

		public ExpressionBase CreateArray()
		{
			return mOwner.gameObject.AddComponent<ExpressionBaseArray>();
		}

		//Private

		static Dictionary<string, List<IParameter>> mParameters = new Dictionary<string, List<IParameter>>();
		static HashSet<string> mCommands = new HashSet<string>();

		private void PrepareParameters()
		{
			if (!mParameters.Any()) {
				IEnumerable<IParameter> parameters = TemplateRoot.Instance.FindAllTemplates<IParameter>();
				foreach (IParameter parameter in parameters) {
					if (mParameters.ContainsKey(parameter.Name)) {
						mParameters[parameter.Name].Add(parameter);
					} else {
						mParameters[parameter.Name] = new List<IParameter>() { parameter };
					}
				}
			}
		}

		private void PrepareCommands()
		{
			if (!mCommands.Any()) {
				Assembly currentAssembly = Assembly.GetAssembly(GetType());
				IEnumerable<Type> commands = currentAssembly.GetTypes().Where((type) => {
					// Every subclass of ExpressionCommand in this assembly counts as a command,
					// except the base class itself.
					return typeof(ExpressionCommand).IsAssignableFrom(type) && !type.Equals(typeof(ExpressionCommand));
				});
				foreach (Type command in commands) {
					mCommands.Add(command.Name.ToLower());
				}
			}
		}

		private string GetLiteral(int index)
		{
			// An index out of range yields an empty string instead of throwing. With three
			// literals and the cursor on the last, Next reads index 3 and gets an empty string.
			if (!mLiterals.Any()) {
				return string.Empty;
			}
			if (index < 0) {
				return string.Empty;
			}
			if (index >= mLiterals.Count()) {
				return string.Empty;
			}
			return mLiterals[index];
		}
	}
}
