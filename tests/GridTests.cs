/*
 * Checks filtering, sorting, search, value editing and read-only handling of the parameter grid
 * against a kernel started from gridtestdata. Start gets the parameters manager brick, keeps its
 * port for the tests that read attributes, registers the brick's services, and configures a new
 * grid from that port, asserting each setup step. Each test disposes the grid through using.
 * ShownRows and the row lookups read the item id of each displayed record and match on its last
 * '#' segment.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ArchitectureLayer.Architecture;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ParametersManager.Architecture;
using Syncfusion.Grouping;
using Xunit;

namespace Tests
{
    // The rules of ExtGUILibrary's parameter grid, on gridtestdata: the grid is configured by Grid.PM.xml
    // and shows the parameters of the group "Motion" of Drive.PM.xml.
    public class GridTests : KernelHost
    {
        public GridTests() : base("gridtestdata") { }

        /// <summary>
        /// Null until Start sets it. The editing tests read attributes through it.
        /// </summary>
        private IParametersManagerPort port;

        private ExtPSGridGrouping Start()
        {
            IKernel kernel = (IKernel)StartKernel(true);
            ParametersManagerBrick brick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("GridTestDomain#GridTestModule#ParametersManager");
            port = brick.parameterManagerPort;
            // The system device registers the edition service of the parameters; here the brick
            // owns it.
            kernel.ServicesManager.RegisterSynchronousService(new ParametersManager.Services.ParametersManagerServices(brick));
            ExtPSGridGrouping grid = new ExtPSGridGrouping();
            grid.SetKernel(kernel);
            // Each setup call returns false on failure, so asserting here reports a configuration
            // problem at setup rather than as a wrong row list later.
            Assert.True(grid.SetConfigurationPM(port, "GridPM"));
            Assert.True(grid.SetDataSourcePM(port, "Drive"));
            Assert.True(grid.SelectDisplayedData("Motion"));
            return grid;
        }

        internal static IEnumerable<string> ShownRows(ExtPSGridGrouping grid)
        {
            // DisplayElements also contains elements that are not records, so only records are
            // kept. An item id ending in "#Torque" yields "Torque".
            return grid.Table.DisplayElements.Where(Element.IsRecord)
                .Select(element => ((string)((DataRowView)Element.GetRecord(element).GetData())["ExtPSGridGrouping_ItemId"]).Split('#').Last());
        }

        [Fact]
        public void AFilterHidesRowsAndASortOrdersThem()
        {
            using (ExtPSGridGrouping grid = Start())
            {
                Assert.Equal(new[] { "SpeedMax", "Torque", "SpeedMin" }, ShownRows(grid));

                grid.SortColumn("Value", eColumnSortDirection.Ascending);
                // The ascending sort by value reverses the initial order: SpeedMin has the lowest
                // value and SpeedMax the highest.
                Assert.Equal(new[] { "SpeedMin", "Torque", "SpeedMax" }, ShownRows(grid));

                // The lowercase filter "torque" is expected to keep the "Torque" row, so name
                // filtering ignores case.
                grid.SetColumnFilters(new Dictionary<string, string> { { "Name", "torque" } });
                Assert.Equal(new[] { "Torque" }, ShownRows(grid));
            }
        }

        [Fact]
        public void SearchGoesToTheNextMatchAndWrapsAfterTheLast()
        {
            using (ExtPSGridGrouping grid = Start())
            {
                List<string> found = new List<string>();

                // Four searches for "speed" going forward: the two matches, then a false result
                // after the last match, which is recorded as "none", then a wrap back to the first
                // match.
                for (int i = 0; i < 4; i++)
                {
                    found.Add(grid.Search("speed", "Name", eSearchWay.Next) ? grid.GetSelectedCells()[0].RowId.Split('#').Last() : "none");
                }

                Assert.Equal(new[] { "SpeedMax", "SpeedMin", "none", "SpeedMax" }, found);
            }
        }

        [Fact]
        public void AnEditedValueIsRangeCheckedAndKept()
        {
            using (ExtPSGridGrouping grid = Start())
            {
                Syncfusion.Windows.Forms.Grid.GridCurrentCell cell = grid.TableControl.CurrentCell;
                // The index in DisplayElements is used as the grid row for MoveTo, with column 2
                // as the value cell.
                int row = grid.Table.DisplayElements.ToList().FindIndex(e => Element.IsRecord(e) && ((string)((DataRowView)Element.GetRecord(e).GetData())["ExtPSGridGrouping_ItemId"]).EndsWith("Torque"));
                ParametersManager.Valorizations.Attributes.IAttribute torque = port.GetAttribute("MDL#Drive|CFG#Main|PRM#Torque|ATB#Value");
                Assert.True(cell.MoveTo(row, 2));

                Assert.True(cell.BeginEdit());
                cell.Renderer.ControlText = "150";
                cell.EndEdit();
                // 150 is out of range, so the attribute keeps its previous value of 50. The first
                // EndEdit's result is not asserted.
                Assert.Equal("50", torque.AsString());

                Assert.True(cell.BeginEdit());
                cell.Renderer.ControlText = "42";
                // 42 is within range, so EndEdit succeeds and the attribute takes the value.
                Assert.True(cell.EndEdit());
                Assert.Equal("42", torque.AsString());
            }
        }

        [Fact]
        public void ACellOfASuspendedColumnStaysReadOnlyWhenItsParameterLeavesReadOnly()
        {
            using (ExtPSGridGrouping grid = Start())
            {
                ParametersManager.Valorizations.Attributes.IAttribute readOnly = port.GetAttribute("MDL#Drive|CFG#Main|PRM#Torque|ATB#Value").GetProperty("ReadOnly");
                // Editing is suspended before ReadOnly goes true and then false again. The cell
                // must stay read-only even though the parameter is no longer read-only.
                grid.SuspendEditing();
                readOnly.ChangeFrom(this, true);
                readOnly.ChangeFrom(this, false);

                Assert.True(grid.TableModel[grid.Table.DisplayElements.ToList().FindIndex(e => Element.IsRecord(e) && ((string)((DataRowView)Element.GetRecord(e).GetData())["ExtPSGridGrouping_ItemId"]).EndsWith("Torque")), 2].ReadOnly);
            }
        }
    }
}
