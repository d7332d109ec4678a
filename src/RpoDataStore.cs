/*
 * Holds an in-memory list of RpoData pairs and moves lists to and from XML files. LoadItems
 * returns the list it reads without replacing Items, so a caller passes the result to SetItems to
 * adopt it. SaveItems writes Items, while SaveItemsTo writes whatever list it is given.
 */
using Ixrora;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

class RpoDataStore
{
   
    public List<RpoData> Items;

    public RpoDataStore()
    {
        Items = new List<RpoData> { };
    }

    public List<RpoData> GetItems()
    {
        return Items;
    }

    public void SetItems(List<RpoData> items)
    {
        // Clearing empties the old list, including any copy a caller got from GetItems, unless it is
        // the given list; the given list is then kept without copying.
        if (items != Items)
            Items.Clear();
        Items = items;
    }

    public void AddItem(float first, float second)
    {       

        RpoData item = new RpoData(first, second);
        this.Items.Add(item);
        
    }

    public List<RpoData> LoadItems(string path) // get list from file
    {
        // The serializer type is taken from the current Items object, so Items must be non-null
        // here; the reader rejects DTDs and resolves no external resources.
        XmlSerializer se = new XmlSerializer(Items.GetType());
        using (System.IO.StreamReader sr = new System.IO.StreamReader(path))
        using (XmlReader reader = XmlReader.Create(sr.BaseStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
        {
            return (List<RpoData>)se.Deserialize(reader);
        }
    }

    public void SaveItemsTo(string path, List<RpoData> items)
    {

        XmlSerializer serializer = new XmlSerializer(Items.GetType());
        using (System.IO.StreamWriter writer = new System.IO.StreamWriter(path))
        {
            // The file at path is created or overwritten, and serialization writes straight to the
            // underlying stream.
            serializer.Serialize(writer.BaseStream, items);
        }
    }

    public void SaveItems(string path)
    {
        XmlSerializer serializer = new XmlSerializer(Items.GetType());
        using (System.IO.StreamWriter writer = new System.IO.StreamWriter(path))
        {
            serializer.Serialize(writer.BaseStream, Items);
        }
    }
}
