// Stand-in for the host's NovelQCGeneralControl: a titled table of values and a titled image view.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace NovelQCGeneralControl
{
    public class NovelQCValueTablePanel : UserControl
    {
        private readonly TextBlock m_titleTextBlock = new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(4) };
        private readonly StackPanel m_rowsPanel = new StackPanel();
        private readonly Dictionary<string, TextBlock> m_dicValueTextBlocks = new Dictionary<string, TextBlock>();

        public NovelQCValueTablePanel()
        {
            DockPanel.SetDock(m_titleTextBlock, Dock.Top);
            Content = new DockPanel { Children = { m_titleTextBlock, m_rowsPanel } };
        }

        public string QCValueTableDisplayName
        {
            get { return m_titleTextBlock.Text; }
            set { m_titleTextBlock.Text = value; }
        }

        /// <summary>
        /// The template is &lt;ValueTable&gt; with one &lt;Item Key="" Name="" Unit=""/&gt; per row, in
        /// the order shown. A relative path is resolved against the working directory.
        /// </summary>
        public void LoadTableDataTemplateFile(string strFilePath)
        {
            m_rowsPanel.Children.Clear();
            m_dicValueTextBlocks.Clear();
            foreach (XElement item in XDocument.Load(strFilePath).Root.Elements("Item"))
            {
                TextBlock valueTextBlock = new TextBlock { Width = 120, Margin = new Thickness(4, 2, 4, 2) };
                StackPanel row = new StackPanel { Orientation = Orientation.Horizontal };
                row.Children.Add(new TextBlock { Text = (string)item.Attribute("Name"), Width = 200, Margin = new Thickness(4, 2, 4, 2) });
                row.Children.Add(valueTextBlock);
                row.Children.Add(new TextBlock { Text = (string)item.Attribute("Unit"), Margin = new Thickness(4, 2, 4, 2) });
                m_rowsPanel.Children.Add(row);
                m_dicValueTextBlocks[(string)item.Attribute("Key")] = valueTextBlock;
            }
        }

        public void SetValueData(string strKey, string strValue)
        {
            m_dicValueTextBlocks[strKey].Text = strValue;
        }

        public void HideValueData(string strKey, bool bHide)
        {
            ((FrameworkElement)m_dicValueTextBlocks[strKey].Parent).Visibility = bHide ? Visibility.Collapsed : Visibility.Visible;
        }
    }

    public class NovelQCImagePanel : UserControl
    {
        private readonly TextBlock m_titleTextBlock = new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(4) };
        private readonly Image m_image = new Image { Stretch = Stretch.Uniform };

        public NovelQCImagePanel()
        {
            DockPanel.SetDock(m_titleTextBlock, Dock.Top);
            Content = new DockPanel { Background = Brushes.Black, Children = { m_titleTextBlock, m_image } };
            m_titleTextBlock.Foreground = Brushes.White;
        }

        public string ImageViewTitle
        {
            get { return m_titleTextBlock.Text; }
            set { m_titleTextBlock.Text = value; }
        }

        /// <summary>
        /// Shows the acquisition's first frame in grey levels, its largest count as white.
        /// </summary>
        public void ShowImage(NovelImageObjectNS.NovelInstance imageInst)
        {
            int[] nPixels = imageInst.Frames[0].Pixels;
            long nMax = System.Math.Max(1, nPixels.Max());
            byte[] grayPixels = nPixels.Select(n => (byte)(255L * n / nMax)).ToArray();
            m_image.Source = BitmapSource.Create(imageInst.Width, imageInst.Height, 96, 96, PixelFormats.Gray8, null, grayPixels, imageInst.Width);
        }
    }
}
