/*
 * Walks an XML file once, as a forward stream, and turns its element starts, element ends and text
 * into calls on an IXmlContentHandler. Only the handler on top of a stack receives these calls. A
 * handler may push another handler during HandleElementStart to take over a subtree. A second
 * stack holds one text buffer per open element, so each end call carries only the text directly
 * inside that element.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace QuateLix.XmlTools
{
    /// <summary>
    /// This is a class to read xml content and parse it.
    /// </summary>
    public class XmlContentReader
    {
        private string _pathName = "";
        private Stack<IXmlContentHandler> _handlerStack = new Stack<IXmlContentHandler>();
        private Stack<string> _textStack = new Stack<string>();
        private XmlTextReader _xmlReader;

        public int LineNumber
        {
            get { return _xmlReader.LineNumber; }
        }

        public int LinePosition
        {
            get { return _xmlReader.LinePosition; }
        }

        public XmlContentReader(string pathName)
        {
            _pathName = pathName;
            _xmlReader = new XmlTextReader( pathName );
            // With no resolver, external references such as DTDs are not fetched.
            _xmlReader.XmlResolver = null;
        }

        public void Read( IXmlContentHandler handler )
        {
            _handlerStack.Push( handler );

            // There are a lot of different xml node types to handle.
            // This class only recognizes and handles those types:
            // element,  endelement,  and  text.
            while ( _xmlReader.Read() )
            {
                switch ( _xmlReader.NodeType )
                {
                    case XmlNodeType.Element:
                        ProcessElementStart();
                        break;

                    case XmlNodeType.EndElement:
                        ProcessElementEnd();
                        break;

                    case XmlNodeType.Text:
                        ProcessElementText();
                        break;

                    case XmlNodeType.Attribute:
                        break;

                    case XmlNodeType.Whitespace:
                        break;

                    case XmlNodeType.SignificantWhitespace:
                        break;

                    case XmlNodeType.EndEntity:
                        break;

                    case XmlNodeType.XmlDeclaration:
                        break;
                }
            }

            // The reader is closed after one pass, so each instance can read only once.
            _xmlReader.Close();
        }

        private void ProcessElementStart()
        {
            string name = _xmlReader.LocalName;

            // Captured before MoveToAttribute below moves the reader off the element node, where
            // IsEmptyElement would no longer describe the element.
            bool isEmptyElement = _xmlReader.IsEmptyElement;

            XmlAttributes attributes = new XmlAttributes( _pathName, _xmlReader.LineNumber );
            for ( int i = 0; i < _xmlReader.AttributeCount; i++ )
            {
                _xmlReader.MoveToAttribute( i );
                attributes.Add( _xmlReader.Name, new XmlAttribute( _xmlReader.Name, _xmlReader.Value) );
            }


            IXmlContentHandler handler = _handlerStack.Peek();
            if ( handler != null )
                handler.HandleElementStart( this, name, attributes );

            // An empty element such as <a/> produces no EndElement node, so its end is sent here
            // with empty text. No buffer is pushed for it, which keeps the text stack matched to
            // later EndElement nodes.
            if ( isEmptyElement )
            {
                // Peeked again because HandleElementStart may have pushed a new handler, which
                // should then receive the matching end.
                handler = _handlerStack.Peek();
                if ( handler != null )
                    handler.HandleElementEnd( this, name, "" );
            }

            else _textStack.Push( "" );
        }

        private void ProcessElementEnd()
        {
            string text = _textStack.Pop();
            IXmlContentHandler handler = _handlerStack.Peek();
            if ( handler != null )
                handler.HandleElementEnd( this, _xmlReader.LocalName, text );
        }

        private void ProcessElementText()
        {
            // Several text nodes inside one element, for example ones split by a child element,
            // are joined in that element's buffer. The child's own text goes into its own buffer.
            string text = _textStack.Pop();
            text += _xmlReader.Value;
            _textStack.Push( text );
        }

        // Allow the handler to be changed on the fly.
        public void PushHandler( IXmlContentHandler handler ) { _handlerStack.Push( handler ); }
        /// <summary>
        /// Pops the top handler whatever argument is passed.
        /// </summary>
        public void PopHandler( IXmlContentHandler handler ) { _handlerStack.Pop(); }
    }
}
