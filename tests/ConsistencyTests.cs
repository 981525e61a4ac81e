/*
 * Runs ConsistencyChecker on a small database, built in memory, where package P1 makes component A
 * 1.0 depend on B. The installed and required versions of B are chosen per test. When they match,
 * no error is reported; when the installed B is older, error code 008 is reported, naming A among
 * its arguments.
 */
using Consistency;
using Xunit;

namespace Tests
{
    public class ConsistencyTests
    {
        // An installed database whose package makes component A 1.0 depend on B at the given version.
        private static XmlDocumentCom Database(string installedB, string requiredB)
        {
            XmlDocumentCom db = new XmlDocumentCom();
            // The versions are concatenated straight into single-quoted attributes, so they must
            // not contain quotes.
            db.LoadXml(
                "<ProductBase><Components>" +
                "<Component name='A' version='1.0'/><Component name='B' version='" + installedB + "'/>" +
                "</Components><Packages><Package name='P1'><Dependences><Dependence>" +
                "<DependentComponent name='A' version='1.0'/><DependenceTarget name='B' version='" + requiredB + "'/>" +
                "</Dependence></Dependences></Package></Packages></ProductBase>");
            return db;
        }

        [Fact]
        public void InstalledDatabaseWithSatisfiedDependencyPasses()
        {
            ErrorList errors = new ConsistencyChecker().CheckConsistency(Database("2.0", "2.0"));

            Assert.False(errors.hasErrors);
            // The list holds one entry even though hasErrors is false.
            Assert.Equal(1, errors.Count);
        }

        [Fact]
        public void DependencyOnAnOlderInstalledComponentIsReported()
        {
            ErrorList errors = new ConsistencyChecker().CheckConsistency(Database("1.5", "2.0"));

            Assert.True(errors.hasErrors);
            System.Xml.XmlDocument dump = new System.Xml.XmlDocument();
            errors.DumpToXml(dump);
            Assert.Equal("008", dump.SelectSingleNode("ErrorsTable/Error/@code").Value);
            // The third argument, at index 2, of the first error names the dependent component A.
            Assert.Equal("A", dump.SelectNodes("ErrorsTable/Error/Arg")[2].Attributes["value"].Value);
        }
    }
}
