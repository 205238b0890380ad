/*
 * Holds a tip's text colours, two pairs of layer colours and an ordered list of text lines, each
 * with a font alias, and turns all of it into a single string and back. ToString XML-serializes
 * the object, encodes the text as UTF-16 bytes and returns Base64; Deserialize reverses those
 * steps. Colours are kept as Color but exposed as ARGB ints, which the serializer writes as plain
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Drawing;
using System.IO;
using System.Xml;

namespace QuateLix.Controls
{
	public class DiskGaugeTipInfo
	{
  	#region protected fields

		protected Color _textColor;
		protected Color _textShadowColor;
    protected Color _layer1B1;
    protected Color _layer1B2;
    protected Color _layer2B1;
    protected Color _layer2B2;
    protected List<TipLine> _lines;

		#endregion

    #region constructors

    public DiskGaugeTipInfo()
		{
      // The text colours stay at their default, which is Empty. An Empty colour is read back as
      // ARGB 0, and FromArgb(0) is transparent black, not Empty.
      _layer1B1 = Color.Empty;
      _layer1B2 = Color.Empty;
      _layer2B1 = Color.Empty;
      _layer2B2 = Color.Empty;
      _lines = new List<TipLine>();
		}

    #endregion

    #region public properties

		public int TextColor
		{
      get { return _textColor.ToArgb(); }
      set { _textColor = Color.FromArgb(value); }
		}

		public int TextShadowColor
		{
      get { return _textShadowColor.ToArgb(); }
      set { _textShadowColor = Color.FromArgb(value); }
		}

    public int ColorLayer1B1
    {
      get { return _layer1B1.ToArgb(); }
      set { _layer1B1 = Color.FromArgb(value); }
    }

    public int ColorLayer1B2
    {
      get { return _layer1B2.ToArgb(); }
      set { _layer1B2 = Color.FromArgb(value); }
    }

    public int ColorLayer2B1
    {
      get { return _layer2B1.ToArgb(); }
      set { _layer2B1 = Color.FromArgb(value); }
    }

    public int ColorLayer2B2
    {
      get { return _layer2B2.ToArgb(); }
      set { _layer2B2 = Color.FromArgb(value); }
    }

    /// <summary>
    /// The getter returns a copy, so changing that array leaves the tip unchanged. The setter
    /// clears the list first, so a null value throws after the lines are already gone.
    /// </summary>
    public TipLine[] Lines
    {
      get { return _lines.ToArray(); }
      set
      {
        _lines.Clear();
        _lines.AddRange(value);
      }
    }

		#endregion

    #region public methods

    /// <summary>
    /// Adds a line of text to the tip, using the specified font alias.
    /// </summary>
    public void AddLine(string fontAlias, string text)
    {
      _lines.Add(new TipLine(fontAlias, text));
    }

    public override string ToString()
    {
    // Xml serialize
    string output = string.Empty;
    // The StringWriter declares utf-16, which matches the Unicode bytes that are Base64-encoded
    // below.
    using (TextWriter textWriter = new StringWriter())
    {
      XmlSerializer serializer = new XmlSerializer(typeof(DiskGaugeTipInfo));
      serializer.Serialize(textWriter, this);
      textWriter.Flush();
      output = textWriter.ToString();
    }

    // encode to base 64
    return Convert.ToBase64String(UnicodeEncoding.Unicode.GetBytes(output));
    }

    public static DiskGaugeTipInfo Deserialize(string xml64)
    {
    // decode from base 64
    string xml = UnicodeEncoding.Unicode
      .GetString(System.Convert.FromBase64String(xml64));

    // create the XML reader
    XmlTextReader reader = new XmlTextReader(new StringReader(xml));
    // DTDs are refused and no resolver is set, so the input cannot pull in external resources.
    reader.DtdProcessing = DtdProcessing.Prohibit;
    reader.XmlResolver = null;

    // create the serializer
    XmlSerializer serializer = new XmlSerializer(typeof(DiskGaugeTipInfo));
    return serializer.Deserialize(reader) as DiskGaugeTipInfo;
    }

		#endregion

    public class TipLine
    {
      protected string _fontAlias;
      protected string _text;

      /// <summary>
      /// XmlSerializer needs this parameterless constructor to rebuild lines.
      /// </summary>
      public TipLine()
      { }

      public TipLine(string alias, string text)
      {
        _fontAlias = alias;
        _text = text;
      }

      public string FontAlias
      {
        get { return _fontAlias; }
        set { _fontAlias = value; }
      }

      public string Text
      {
        get { return _text; }
        set { _text = value; }
      }
    }

	} // end DiskGaugeTipInfo class

}
