// Stand-in for the host's ShareLibraryWPF: one detector's source dose, and the form that edits it.
using System;
using System.Windows;
using System.Windows.Controls;

namespace ShareLibraryWPF
{
    /// <summary>
    /// The dose in the syringe before the dish is filled, and the dose left in it after, each with
    /// the time it was measured.
    /// </summary>
    public class ScanActivitySetingParams
    {
        public double ActivityDose { get; set; }
        public DateTime ActivityTime { get; set; } = DateTime.Now;
        public double EmptyActivityDose { get; set; }
        public DateTime EmptyActivityTime { get; set; } = DateTime.Now;
    }

    /// <summary>
    /// Shows and edits the ScanActivitySetingParams that is its DataContext.
    /// </summary>
    public class ScanActivitySeting : UserControl
    {
        public ScanActivitySeting()
        {
            WrapPanel wrapPanel = new WrapPanel();
            AddField(wrapPanel, "活度(MBq)", nameof(ScanActivitySetingParams.ActivityDose));
            AddField(wrapPanel, "测量时间", nameof(ScanActivitySetingParams.ActivityTime));
            AddField(wrapPanel, "残留活度(MBq)", nameof(ScanActivitySetingParams.EmptyActivityDose));
            AddField(wrapPanel, "残留测量时间", nameof(ScanActivitySetingParams.EmptyActivityTime));
            Content = wrapPanel;
        }

        private static void AddField(Panel panel, string strLabel, string strPath)
        {
            panel.Children.Add(new TextBlock { Text = strLabel, Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Center });
            TextBox textBox = new TextBox { MinWidth = 80, Margin = new Thickness(4) };
            textBox.SetBinding(TextBox.TextProperty, strPath);
            panel.Children.Add(textBox);
        }
    }
}
