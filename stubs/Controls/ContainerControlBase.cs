// Stand-in for the common controls library's container control: a plain ContentControl that
// the overview's base controller fills with its tool bar and grid.
using System.Windows.Controls;

namespace Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.Common.View.Controls
{
    public class ContainerControlBase : ContentControl
    {
    }
}
