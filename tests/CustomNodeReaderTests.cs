/*
 * Checks how a CustomNodeReader hands the elements of an XML document to child readers registered
 * on it. Two small readers return an element's "id" attribute, one as text and one as a parsed
 * number. A root reader records each child's result as "name:value" in document order. One test
 * uses fixed readers chosen by element name, and the other uses a provider that builds a new
 * reader for each element and then reads a second document after the first one fails.
 */
using System.Collections.Generic;
using System.Xml;
using Tools.Xml;
using Xunit;

namespace Tests
{
    public class CustomNodeReaderTests
    {
        // Reads an element into the value of its "id" attribute.
        private class IdReader : CustomNodeReader
        {
            public IdReader(string name) : base(name) { }
            private string id;
            /// <summary>
            /// ReadRoot runs for every element the reader is handed and overwrites id each time, so
            /// one instance given to a static provider can read many elements.
            /// </summary>
            protected override void ReadRoot() { id = GetAttributeValue("id"); }
            protected override object EndRead() { return id; }
        }

        // Reads a root element and keeps what its registered child readers return, in order.
        private class ListReader : CustomNodeReader
        {
            public readonly List<string> Children = new List<string>();
            public ListReader() : base("List") { }
            protected override void ChildEndRead(IReaderProvider readerProvider, object childEndReadData)
            {
                // Runs once for each child reader that finishes, with what its EndRead returned;
                // an Item with id '1' adds "Item:1".
                Children.Add(readerProvider.NodeName + ":" + childEndReadData);
            }
        }

        [Fact]
        public void ElementsGoToTheReaderRegisteredForTheirNameWhichTakesTheirWholeSubtree()
        {
            ListReader root = new ListReader();
            root.RegisterChildReader(new CustomNodeReader.StaticReaderProviderFromName(new IdReader("Item"), "Item"));
            List<object> groups = new List<object>();
            // The added callback also gets each Group's result, so groups holds "g" as well as the
            // entry in Children.
            root.RegisterChildReader(new CustomNodeReader.StaticReaderProviderFromName(new IdReader("Group"), "Group"), groups.Add);

            XmlReader xml = "<List><Item id='1'/><Other><Item id='deep'/></Other><Group id='g'><Item id='inner'/></Group><Item id='2'/></List>"
                .CreateXmlReader(true, true, true);
            root.Read(xml);

            // "Item:deep" shows that the unregistered Other element is walked into. The missing
            // "Item:inner" shows that Group's reader takes everything inside it.
            Assert.Equal(new[] { "Item:1", "Item:deep", "Group:g", "Item:2" }, root.Children);
            Assert.Equal(new object[] { "g" }, groups);
            Assert.False(root.IsReading);
        }

        // Hands out a new reader per "Item" element, which reads the element's "id" as a number.
        private class NumberProvider : CustomNodeReader.ContextualDynamicReaderProviderBase<object>
        {
            public NumberProvider() : base(null) { MustCheckNodeName = true; NodeName = "Item"; }
            protected override CustomNodeReader CreateReader() { return new NumberReader(); }
        }

        private class NumberReader : CustomNodeReader
        {
            public NumberReader() : base("Item") { }
            private int id;
            protected override void ReadRoot() { id = int.Parse(GetAttributeValue("id")); }
            protected override object EndRead() { return id; }
        }

        [Fact]
        public void AReaderWhoseChildFailedReadsTheNextDocument()
        {
            ListReader root = new ListReader();
            root.RegisterChildReader(new NumberProvider());

            Assert.Throws<System.FormatException>(() => root.Read("<List><Item id='x'/></List>".CreateXmlReader(true, true, true)));
            root.Read("<List><Item id='2'/></List>".CreateXmlReader(true, true, true));

            // Only the second document's item is recorded: the item that failed in int.Parse never
            // reached ChildEndRead, and the root could read again after the exception.
            Assert.Equal(new[] { "Item:2" }, root.Children);
        }
    }
}
