/*
 * A user control with no logic beyond loading its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Rythmn_Trainer
{
    public partial class StencilBorderControl : UserControl
    {
        public StencilBorderControl()
        {
            InitializeComponent();
        }
    }
}
