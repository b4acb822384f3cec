/*
 * Overlays a translucent record-count badge at the bottom right of an Infragistics XamDataGrid. On
 * attach, the grid is wrapped in a new Grid that takes its place in the parent Panel, and the
 * badge sits in a right-bottom StackPanel layered over it. Each RecordsInViewChanged then rewrites
 * the count and repositions the badge.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace PeldeRel.Behaviors
{
    public class XamDataGridRecordCountBehavior : Behavior<XamDataGrid>
    {
        private Label countLabel = new Label();

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.RecordsInViewChanged += AssociatedObject_RecordsInViewChanged;
            // Wrapping runs once, on attach. If the grid's parent is not a Panel, nothing is
            // added, so the label stays off screen while the handler keeps updating it.
            CreateCountViewer();
        }

        /// <summary>
        /// 表示中のレコードが変更されたときのイベントハンドラです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssociatedObject_RecordsInViewChanged(object sender, RecordsInViewChangedEventArgs e)
        {

            // Text is Records.Count followed by 行, so 25 records give 25行. When Records is null,
            // the earlier text is kept.
            if (AssociatedObject.Records != null)
            {
                countLabel.Content = string.Format("{0}{1}", AssociatedObject.Records.Count, "行");
            }

            // Right margin is ActualWidth minus ViewportWidth minus 1. With widths 500 and 480,
            // the badge sits 19 units in from the right, clear of the strip beside the viewport.
            // The 1-unit bottom margin lifts it off the edge.
            countLabel.Margin = new Thickness(
                0.0,
                0.0,
                AssociatedObject.ActualWidth - AssociatedObject.ScrollInfo.ViewportWidth - 1,
                1.0);
        }

        /// <summary>
        /// レコード数表示用ビューアを作成します。
        /// </summary>
        private void CreateCountViewer()
        {
            if (!(AssociatedObject.Parent is Panel parent))
            {
                return;
            }

            Grid layoutGrid = new Grid();

            // XamDataGridを子から除去し、レイアウト用のグリッドを挟む
            int index = parent.Children.IndexOf(AssociatedObject);
            // Row, column, spans and dock are copied before removal so the wrapper fills the
            // grid's old cell or dock side. Inserting at the saved index keeps sibling order.
            Grid.SetRow(layoutGrid, Grid.GetRow(AssociatedObject));
            Grid.SetColumn(layoutGrid, Grid.GetColumn(AssociatedObject));
            Grid.SetRowSpan(layoutGrid, Grid.GetRowSpan(AssociatedObject));
            Grid.SetColumnSpan(layoutGrid, Grid.GetColumnSpan(AssociatedObject));
            DockPanel.SetDock(layoutGrid, DockPanel.GetDock(AssociatedObject));
            parent.Children.Remove(AssociatedObject);
            layoutGrid.Children.Add(AssociatedObject);
            parent.Children.Insert(index, layoutGrid);

            // デフォルトのすぐ下にスクロールバーがあるのでレイアウト用のスタックパネルを作成
            StackPanel rightBottom = new StackPanel();
            rightBottom.HorizontalAlignment = HorizontalAlignment.Right;
            rightBottom.VerticalAlignment = VerticalAlignment.Bottom;
            rightBottom.Orientation = Orientation.Horizontal;

            // ビューアを初期化
            countLabel.Background = new SolidColorBrush(Color.FromArgb(255, 8, 111, 158));
            countLabel.Width = 100.0;
            countLabel.Height = 30.0;
            countLabel.Opacity = 0.6;
            countLabel.Foreground = Brushes.White;
            countLabel.HorizontalAlignment = HorizontalAlignment.Right;
            countLabel.VerticalAlignment = VerticalAlignment.Center;
            countLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
            countLabel.VerticalContentAlignment = VerticalAlignment.Center;
            // Hit testing is off so clicks on the badge reach the grid beneath.
            countLabel.IsHitTestVisible = false;

            // ビューアをスタックパネルへ
            rightBottom.Children.Add(countLabel);

            // スタックパネルを子に追加
            layoutGrid.Children.Add(rightBottom);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.RecordsInViewChanged -= AssociatedObject_RecordsInViewChanged;
            base.OnDetaching();
        }
    }
}
