/*
 * Parses a line-based text format into named parameters and typed tables, and writes table rows
 * into Unity UI objects. An Interpreter holds the lines and a cursor. The Data constructor walks
 * that cursor and hands it to Table when a header line appears. Table moves the same cursor
 * through the rows until a line with '};', so the outer walk resumes after the table. Each Row
 * turns its comma-separated values into Cells by column type, and Row.Update and then Row.Set find
 * child objects by name and write text, sprites or link handlers into them. The static factories
 * read the text from a URL, a resource file, a named resource or a string.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Alvonor.Core;

public class Data
{
	/// <summary>
	/// Holds the source split into lines and a cursor that starts at 0. Lines are split on '\n'
	/// only, so text with CRLF endings keeps a '\r' at the end of each line, which the parsers
	/// below strip.
	/// </summary>
	public class Interpreter
	{
		public Interpreter(string source)
		{
			// Empty entries are dropped, so blank lines never reach the cursor; a line holding
			// only '\r' is still kept.
			mLines.AddRange(source.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
			Reset();
		}	
		
		public IEnumerable<string> Lines
		{
			get
			{
				return mLines;
			}
		}

		public string Next
		{
			get
			{
				return GetLine(mIndex + 1);
			}
		}

		public string Current
		{
			get
			{
				return GetLine(mIndex);
			}
		}
		
		public string Prev
		{
			get
			{
				return GetLine(mIndex - 1);
			}
		}

		/// <summary>
		/// Moves the cursor forward one line. At the last line it steps back and returns false, so
		/// Current stays on the last line after a failed move.
		/// </summary>
		public bool MoveNext()
		{
			++mIndex;

			if(mIndex >= mLines.Count())
			{
				--mIndex;

				return false;
			}

			return true;
		}

		/// <summary>
		/// Mirror of MoveNext: at index 0 the cursor stays where it is and false is returned.
		/// </summary>
		public bool MovePrev()
		{
			--mIndex;

			if(mIndex < 0)
			{
				++mIndex;

				return false;
			}

			return true;
		}

		public void Reset()
		{
			mIndex = 0;
		}

		/// <summary>
		/// This is a substring test, ignoring case, so the word can appear anywhere in the line.
		/// </summary>
		public bool IsTable()
		{
			return Current.Contains("table", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// A line counts as a parameter when it has both '=' and ';' anywhere in it.
		/// </summary>
		public bool IsParameter()
		{
			return Current.Contains("=") && Current.Contains(";");
		}

		/// <summary>
		/// Building the table moves this interpreter's cursor to the table's closing line, or to
		/// the last line if there is none.
		/// </summary>
		public Table AsTable()
		{
			return new Table(this);
		}

		public IParameter AsParameter()
		{
			// For "speed=5;" this gives name "speed" and value "5". Spaces around either side are
			// kept; a trailing '\r' is split away.
			string[] parts = Current.Split(new char[] { '=', ';', '\r' }, StringSplitOptions.RemoveEmptyEntries);

			// With more than two pieces, only the first and last are kept: 'a=b=c;' gives name 'a'
			// and value 'c'.
			return new ParameterBase(parts.First(), parts.Last());
		}
        
		/// <summary>
		/// Any index outside the list, and any index on an empty list, gives an empty string
		/// instead of throwing. So Next at the last line and Prev at the first both read as empty.
		/// </summary>
		private string GetLine(int index)
		{
			if(!mLines.Any())
			{
                return string.Empty;
			}
			
			if(index < 0)
			{
                return string.Empty;
			}
			
			if(index >= mLines.Count())
			{
                return string.Empty;
			}

			return mLines[index];
		}

		/// <summary>
		/// MoveNext and MovePrev keep this between 0 and the last index; on an empty list it stays
		/// 0.
		/// </summary>
		private int mIndex;
		
		private List<string> mLines = new List<string>();
    }

    /// <summary>
    /// Built from an interpreter positioned on a header line such as 'table Items(string title, int
    /// count)', then reads the following lines as rows.
    /// </summary>
    public class Table
    {
        public Table(Interpreter interpreter)
        {
            mColumns.AddRange(GetColumns(interpreter.Current));

            // Steps off the header before the loop, since the header itself is not a row.
            interpreter.MoveNext();

            do
            {
                // In a do-while, continue jumps to the MoveNext condition, so a line with '{' is
                // skipped rather than read again.
                if(interpreter.Current.Contains("{"))
                {
                    continue;
                }

                // Stops on the closing line without moving past it; the caller's own MoveNext
                // steps over it. Without such a line, rows are read to the end of the source.
                if(interpreter.Current.Contains("};"))
                {
                    break;
                }

                mRows.Add(new Row(mColumns, interpreter.Current));

            } while(interpreter.MoveNext());
        }

        public IEnumerable<ColumnInfo> Columns
        {
            get
            {
                return mColumns;
            }
        }

        public IEnumerable<Row> Rows
        {
            get
            {
                return mRows;
            }
        }

        private IEnumerable<ColumnInfo> GetColumns(string definition)
        {
            List<ColumnInfo> result = new List<ColumnInfo>();
            // Takes the text after the last '(' and splits it on ')', ',' and '\r'. For 'table
            // Items(string title, int count)\r' this gives 'string title' and ' int count'.
            string[] properties = definition.Split(new char[] { '(' }, StringSplitOptions.RemoveEmptyEntries).Last().Split(new char[] { ')', ',', '\r' }, StringSplitOptions.RemoveEmptyEntries);

            foreach(string property in properties)
            {
                // Each piece must split into exactly two words, type then name. Any other piece is
                // logged and skipped, so the table can end up with fewer columns than pieces.
                string[] parts = property.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                if(parts.Count() == 2)
                {
                    result.Add(new ColumnInfo(parts.First(), parts.Last()));
                }
                else
                {
                    XLog.OutError(string.Format("Data.RowSet - incorrect property definition: '{0}'.", definition));
                }
            }

            return result;
        }

        private List<ColumnInfo> mColumns = new List<ColumnInfo>();
        private List<Row> mRows = new List<Row>();
    }

    public class ColumnInfo
    {
        public ColumnInfo(string type, string name)
        {
            Type = type;
            Name = name;
        }

        public string Type
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// One data line of a table, turned into one Cell per column in column order.
    /// </summary>
    public class Row
    {
        public Row(IEnumerable<ColumnInfo> columns, string row)
        {
            // Values are split only on commas, so a value cannot itself hold a comma.
            var values = row.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToArray();

            // When the value count differs from the column count, the error is logged and the row
            // keeps no cells, so Update and Set do nothing for it.
            if(columns.Count().Equals(values.Count()))
            {
                mProperties.AddRange(columns.Select((c, i) =>
                {
                    // Trim runs first so a trailing '\r' or space is gone before TrimEnd removes
                    // the ';'. For example, 'Sword, 10, 2.5;\r' with columns string, int, float
                    // gives 'Sword', '10' and '2.5'.
                    string value = values[i].Trim().TrimEnd(';');

                    // Type names match in any case. An unknown type gets a CellDefault, whose
                    // Update and OnSet do nothing.
                    switch(c.Type.ToLower())
                    {
                        case "float":
                            return new CellFloat(c.Name, value);
                        case "int":
                            return new CellInt(c.Name, value);
                        case "string":
                            return new CellString(c.Name, value);
                        case "url":
                            return new CellUrl(c.Name, value);
                        case "sprite":
                            return new CellSprite(c.Name, value);
                        default:
                            return new CellDefault() as Cell;
                    }
                }));
            }
            else
            {
                XLog.OutError(string.Format("Data.Row - amount of properties is not matched to amount of property definition for row: {0}", row));
            }
        }

        /// <summary>
        /// Call this before Set. A sprite cell only has an image once the download that Update
        /// starts has come.
        /// </summary>
        public void Update()
        {
            mProperties.ForEach(p =>
            {
                p.Update();
            });
        }

        /// <summary>
        /// Each cell searches the whole hierarchy under parent on its own, so a cell with no
        /// matching object changes nothing.
        /// </summary>
        public void Set(GameObject parent)
        {
            mProperties.ForEach(p =>
            {
                p.Set(parent);
            });
        }

        private List<Cell> mProperties = new List<Cell>();
    }

    /// <summary>
    /// A named value that writes itself into a GameObject whose name equals its Name.
    /// </summary>
    public abstract class Cell
    {
        public Cell(string type, string name, string value)
        {
            Type = type;
            Name = name;
            Value = value;
        }

        public string Type
        {
            get;
            protected set;
        }

        public string Name
        {
            get;
            protected set;
        }

        public string Value
        {
            get;
            protected set;
        }

        /// <summary>
        /// Depth-first search. An object whose name matches Name, ignoring case, gets OnSet and its
        /// children are not searched; otherwise each child is searched. A matching object on every
        /// separate branch is set.
        /// </summary>
        public virtual void Set(GameObject parent)
        {
            if(parent == null)
            {
                return;
            }

            if(parent.name.Equals(Name, StringComparison.OrdinalIgnoreCase))
            {
                OnSet(parent);
            }
            else
            {
                foreach(Transform child in parent.transform)
                {
                    Set(child.gameObject);
                }
            }
        }

        /// <summary>
        /// Reached through Row.Update; only the sprite cell does work here.
        /// </summary>
        public abstract void Update();

        public abstract void OnSet(GameObject current);
    }

    private class CellDefault : Cell
    {
        public CellDefault() : base(string.Empty, string.Empty, string.Empty)
        {
        }

        public override void Update()
        {
        }

        public override void OnSet(GameObject cell)
        {
        }
    }

    private class CellString : Cell
    {
        public CellString(string name, string value) : base("string", name, value)
        {
        }

        public override void Update()
        {
        }

        /// <summary>
        /// Copies Value as it stands. CellInt and CellFloat below do the same with no number
        /// parsing, so '2.50' shows as '2.50'.
        /// </summary>
        public override void OnSet(GameObject current)
        {
            var text = current.GetComponent<UnityEngine.UI.Text>();

            if(text != null)
            {
                text.text = Value;
            }
            else
            {
                XLog.OutError(string.Format("Data.CellText - not possible to set '{0}' text to control with name '{1}' ", Value, current.name));
            }
        }
    }

    private class CellInt : Cell
    {
        public CellInt(string name, string value) : base("int", name, value)
        {
        }

        public override void Update()
        {
        }

        public override void OnSet(GameObject current)
        {
            var text = current.GetComponent<UnityEngine.UI.Text>();

            if(text != null)
            {
                text.text = Value;
            }
            else
            {
                XLog.OutError(string.Format("Data.CellInt - not possible to set '{0}' integer to control with name '{1}' ", Value, current.name));
            }
        }
    }

    private class CellFloat : Cell
    {
        public CellFloat(string name, string value) : base("float", name, value)
        {
        }

        public override void Update()
        {
        }

        public override void OnSet(GameObject current)
        {
            var text = current.GetComponent<UnityEngine.UI.Text>();

            if(text != null)
            {
                text.text = Value;
            }
            else
            {
                XLog.OutError(string.Format("Data.CellInt - not possible to set '{0}' float to control with name '{1}' ", Value, current.name));
            }
        }
    }

    private class CellSprite : Cell
    {
        public CellSprite(string name, string value) : base("sprite", name, value)
        {
        }

        public override void Update()
        {
            // The request is awaited on the coroutine host, and the sprite is built when it has
            // come; a failed one leaves mSprite with any earlier sprite.
            XGameObject.StartCoroutine(Download(new WWW(Value)));
        }

        private IEnumerator Download(WWW download)
        {
            yield return download;

            if(string.IsNullOrEmpty(download.error))
            {
                var texture = download.texture;

                // The sprite covers the whole texture, with its pivot at the centre.
                mSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            
            // Logs only when no sprite exists at all, so a failed reload after an earlier success
            // is silent.
            if(mSprite == null)
            {
                XLog.OutError(string.Format("Data.CellSprite - not possible to load '{0}' texture to property with name '{1}' ", Value, Name));
            }
        }

        public override void OnSet(GameObject current)
        {
            // Until a download has produced a sprite, Set leaves the Image as it was and logs
            // nothing.
            if(mSprite == null)
            {
                return;
            }

            var texture = current.GetComponent<UnityEngine.UI.Image>();

            if(texture != null)
            {
                texture.sprite = mSprite;
            }
            else
            {
                XLog.OutError(string.Format("Data.CellSprite - not possible to set texture to control with name '{0}' ", current.name));
            }
        }

        private Sprite mSprite;
    }

    private class CellUrl : Cell
    {
        public CellUrl(string name, string value) : base("url", name, value)
        {
        }

        public override void Update()
        {
        }

        /// <summary>
        /// Only objects with a Button take the link. An existing UrlCommand is reused so repeated
        /// Set calls do not stack handlers; its Url is overwritten with this cell's Value.
        /// </summary>
        public override void OnSet(GameObject current)
        {
            var button = current.GetComponent<Button>();

            if(button != null)
            {
                var script = current.GetComponent<UrlCommand>();

                if(script == null)
                {
                    // On an active object, AddComponent runs Awake at once, which hooks the click
                    // listener before Url is set below. The listener reads Url only when clicked,
                    // so it sees the value set here.
                    script = current.AddComponent<UrlCommand>();
                }

                script.Url = Value;
            }
            else
            {
                XLog.OutError(string.Format("Data.CellUrl - not possible to set '{0}' url to control with name '{1}' ", Value, current.name));
            }
        }

        private class UrlCommand : MonoBehaviour
        {
            public string Url
            {
                get;
                set;
            }

            // A UI Button sends no OnPress message: its click is the press.
            private void Awake()
            {
                GetComponent<Button>().onClick.AddListener(() => OnPress(true));
            }

            private void OnPress(bool isPressed)
            {
                // Opens the link only while the component is enabled and Url is not empty.
                if(enabled && isPressed)
                {
                    if(!string.IsNullOrEmpty(Url))
                    {
                        Application.OpenURL(Url);
                    }
                }
            }
        }
    }

    public Data()
    {
    }

    /// <summary>
    /// Walks every line once. Table headers hand the cursor to Table, parameter lines become
    /// ParameterBase entries, and any other line is ignored. The table check comes first, so a line
    /// containing 'table', such as 'tableSize=3;', is read as a table header.
    /// </summary>
    public Data(string source)
    {
        var reader = new Interpreter(source);

        do
        {
            if(reader.IsTable())
            {
                mTables.Add(reader.AsTable());
            }
            else if(reader.IsParameter())
            {
                mParameters.Add(reader.AsParameter());
            }
        }
        while(reader.MoveNext());
    }

    public IEnumerable<IParameter> Parameters
    {
        get
        {
            return mParameters;
        }
    }

    public IEnumerable<Table> Tables
    {
        get
        {
            return mTables;
        }
    }

    public static Data GetFromUrl(string url)
    {
        if(string.IsNullOrEmpty(url))
        {
            XLog.OutError("Data - not possible to create Data because url is empty!");

            return new Data();
        }

        // As with sprites, the download is awaited on the coroutine host: the Data returned here
        // takes the page's values and tables when it has come, and stays empty if it fails.
        Data data = new Data();

        XGameObject.StartCoroutine(data.Download(new WWW(url)));

        return data;
    }

    private IEnumerator Download(WWW download)
    {
        yield return download;

        if(string.IsNullOrEmpty(download.error))
        {
            // Parses into a separate Data and appends its lists, because the instance already
            // returned to the caller is the one that must fill.
            Data page = new Data(download.text);

            mParameters.AddRange(page.mParameters);
            mTables.AddRange(page.mTables);
        }
        else
        {
            XLog.OutError(string.Format("Data - not possible to download Data web page by the following url: '{0}'.", download.url));
        }
    }

    /// <summary>
    /// Like the other factories, this returns a Data and never null: failures are logged and give
    /// an empty one.
    /// </summary>
    public static Data GetFromFile(string file)
    {
        if(string.IsNullOrEmpty(file))
        {
            XLog.OutError("Data - not possible to create Data because resource file name is not specified!");

            return new Data();
        }

        // Text from the first '.' on is dropped before loading, so 'levels.txt' loads 'levels'.
        TextAsset asset = file.Contains(".") ?  UTLoader.Load<TextAsset>(file.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries).First()) : UTLoader.Load<TextAsset>(file);

        if(asset != null)
        {
            return new Data(asset.text);
        }
        else
        {
            XLog.OutError(string.Format("Data - not possible to load TextAsset by the following file name: '{0}'", file));
        }

        return new Data();
    }

    public static Data GetFromResource(string name)
    {
		if(string.IsNullOrEmpty(name))
		{
			XLog.OutError("Data - not possible to create Data because resource name is not specified!");
			
			return new Data();
		}
		
        // A resource that cannot be found is logged and gives an empty Data.
        var resource = TemplateUtResource.FindResource(name);

        if(resource != null)
        {
			return new Data(resource.AsText.text);
        }
        else
        {
            XLog.OutError(string.Format("Data - not possible to find resource by the following name: '{0}'", name));
        }

        return new Data();
    }

	public static Data GetFromString(string source)
	{
		// Null or empty text is logged and gives an empty Data without parsing.
		if(string.IsNullOrEmpty(source))
		{
			XLog.OutError("Data - not possible to create Data because source string is empty!");

			return new Data();
		}

		return new Data(source);
	}

    /// <summary>
    /// Filled by the parsing constructor, or later by Download for a Data made by GetFromUrl.
    /// </summary>
    private List<IParameter> mParameters = new List<IParameter>();
    private List<Table> mTables = new List<Table>();
}
