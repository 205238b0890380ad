namespace QuateLix.XmlTools
{
	/// <summary>
	/// Summary description for XmlAttribute.
	/// </summary>
	public class XmlAttribute
	{
		/// <summary>
		/// Set only by the constructor and exposed read-only, so a pair never changes after
		/// creation; nulls are stored as passed.
		/// </summary>
		private string			_attributeKey;
		private string			_attributeValue;

		#region Public properties
		public string Key
		{
			get
			{
				return _attributeKey;
			}
		}

		public string Value
		{
			get
			{
				return _attributeValue;
			}
		}
		#endregion

		#region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key">XML attribute name</param>
        /// <param name="value">XML attribute value</param>
		public XmlAttribute(string key, string value)
		{
			_attributeKey		= key;
			_attributeValue		= value;
		}
		#endregion
	}
}
