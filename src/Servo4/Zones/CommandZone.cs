/*
 * Concrete zone that adds only its designer layout to BaseZone.
 */
using System.Windows.Forms;

namespace Servo4.Zones
{
    public partial class CommandZone : BaseZone
    {
        public CommandZone()
        {
            InitializeComponent();
        }
    }
}
