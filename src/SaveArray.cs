/*
 * Keeps an ordered list of SaveValue items and round-trips it through XML. WriteXml tags the
 * caller's open element as an array and nests each serializable item in an Item element, while
 * ReadXml rebuilds the items in document order, creating each one through SaveValue.Instantiate
 * from its type attribute.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;
using UnityEngine;

public class SaveArray : SaveValue , IEnumerable , IXmlSerializable , IEnumerable<SaveValue>
{
	private List<SaveValue> _items;

	public SaveArray () {
		_items = new List<SaveValue> ();
	}

	IEnumerator IEnumerable.GetEnumerator () {
		return GetEnumerator ();
	}

	public void Add (SaveValue val) {
		_items.Add (val);
	}

	public SaveValue this[int index] {
		get { return _items[index]; }
	}

	public int Count {
		get { return _items.Count; }
	}

	public new IEnumerator<SaveValue> GetEnumerator () {
		return _items.GetEnumerator ();
	}

	public XmlSchema GetSchema()
	{
		return null;
	}
	 
	public void ReadXml(XmlReader reader)
	{
		// A self-closed element holds no items, so reading past it leaves the list empty.
		if(reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		 
		reader.ReadStartElement();
		 
		// Each item's own ReadXml must consume its whole element, or this loop never reaches the
		// closing tag.
		while( reader.NodeType != XmlNodeType.EndElement )
		{
			string typeName = reader.GetAttribute("type");
			
			SaveValue value = SaveValue.Instantiate(typeName);
			
			IXmlSerializable serialValue = value as IXmlSerializable;
			
			if(serialValue != null)
			{
				serialValue.ReadXml(reader);
				
				_items.Add(value);
			}
		}
		 
		reader.ReadEndElement();
	}
	 
	public void WriteXml(XmlWriter writer)
	{
		// The attribute goes on the element the caller already opened, since this method does not
		// open or close that element itself.
		writer.WriteAttributeString("type", "array");
		
		int count = 0;
		foreach(SaveValue val in _items)
		{
			IXmlSerializable serialValue = val as IXmlSerializable;
			
			if(serialValue != null)
			{
				writer.WriteStartElement("Item");	// write individual items from Array
				// The index counts only written items, so for A, unwritable B, C the indices are 0
				// and 1. ReadXml ignores them and keeps document order.
				writer.WriteAttributeString("index", count.ToString());
				serialValue.WriteXml(writer);
				writer.WriteEndElement();
				
				count++;
			}
		}
	}
	

}
