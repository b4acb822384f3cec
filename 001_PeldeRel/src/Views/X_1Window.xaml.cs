/*
 * Code-behind for a schedule screen that shows events either in a calendar control (day, week or
 * month view) or in a seven-column list grid, and exports whichever is showing to PDF. Each
 * navigation handler sets IsBusy, clears IsCompletedGetData, sets the date range on the view model
 * and runs SearchData or FilterEventType on a background task. The view model reports back through
 * the InitCalendar and RedrawList delegates wired in the constructor. Those delegates run their
 * work on the UI thread through Dispatcher.Invoke, and that work clears IsBusy. Drag or resize
 * changes to an appointment's time pass a lock check before they are handed to the view model.
 */
using GrapeCity.Windows.SpreadGrid;
using Infragistics;
using Infragistics.Controls.Schedules;
using Infragistics.Documents.Reports.Report;
using PeldeRel.Enums;
using PeldeRel.Models;
using PeldeRel.Properties;
using PeldeRel.ViewModels;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PeldeRel.Views
{
    public partial class X_1Window : UserControl
    {
        /// <summary>
        /// Read from DataContext in the constructor; every handler here reads and writes busy, mode
        /// and range state through it.
        /// </summary>
        public X_1ViewModel _ViewModel;

        /// <summary>
        /// Keeps the setup and first search in Window_Loaded to one run, even if Loaded is raised
        /// again.
        /// </summary>
        private bool _IsLoaded;

        /// <summary>
        /// Lets the body of InitCalendar run only on its first call.
        /// </summary>
        private bool _Initialized;

        /// <summary>
        /// Wraps InitCalendar so it can be passed to Dispatcher.Invoke.
        /// </summary>
        private delegate void InitCalendarDelegate();

        /// <summary>
        /// Wraps RedrawList so it can be passed to Dispatcher.Invoke.
        /// </summary>
        private delegate void RedrawListDelegate();

        private PeldeRel.Models.XamScheduleSetter _XamScheduleSetter
        {
            get;
            set;
        }

        public X_1Window()
        {
            InitializeComponent();
            // The control starts in calendar mode with the list hidden, which matches IsList being
            // false until List_Click sets it.
            CalendarErea.Visibility = Visibility.Visible;
            ListArea.Visibility = Visibility.Collapsed;

            _XamScheduleSetter = new PeldeRel.Models.XamScheduleSetter();
            // Each setter returns the control it configured, and that result is written back into
            // the same field.
            XamScheduleDataManager1 = _XamScheduleSetter.DataManagerSetter(XamScheduleDataManager1);
            XamScheduleView1 = _XamScheduleSetter.OutlookCalendarViewSetter(XamScheduleView1);
            ListScheduleDataConnector1 = _XamScheduleSetter.ListScheduleDataConnectorSetter(ListScheduleDataConnector1);

            // The cast needs DataContext to already hold an X_1ViewModel, so it must be set during
            // InitializeComponent; the next two lines would fail otherwise.
            _ViewModel = ((X_1ViewModel)this.DataContext);
            // Both callbacks go through the Dispatch wrappers, so the view model can invoke them
            // from the worker thread that runs SearchData.
            _ViewModel.InitCalendar = new X_1ViewModel.InitCalendarDelegate(DispatchInitCalendar);
            _ViewModel.RedrawList = new X_1ViewModel.RedrawListDelegate(DispatchRedrawList);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_IsLoaded)
            {
                _IsLoaded = true;
                // Settings are loaded before the month view is set and before the first search
                // starts.
                _ViewModel.InitializeSetting();
                XamScheduleView1.CurrentViewMode = OutlookCalendarViewMode.MonthView;
                // Listグリッドの初期化
                InitializListGrid();

                // Nothing in this method clears IsBusy; InitCalendar or RedrawList sets it back to
                // false on the UI thread.
                _ViewModel.IsBusy = true;
                _ViewModel.IsCompletedGetData = false;
                Task.Run(() =>
                {
                    _ViewModel.SearchData();
                });
            }
        }

        /// <summary>
        /// Builds a fixed seven-column layout bound by property name. Handlers below depend on the
        /// column order: Id at index 0 and StartDate at index 1.
        /// </summary>
        private void InitializListGrid()
        {
            ListGrid.Columns.Clear();
            ListGrid.Columns.Add(7);
            ListGrid.ClearRange();
            ListGrid.AutoGenerateColumns = false;
            ListGrid.ColumnHeader.IsVisible = false;
            ListGrid.RowHeader.IsVisible = false;
            ListGrid.SelectionUnit = SelectionUnit.Cell;
            ListGrid.SelectionPolicy = SelectionPolicy.Single;
            // White selection colours and borders keep a clicked cell from looking selected.
            ListGrid.SelectionBackground = new SolidColorBrush(Colors.White);
            ListGrid.SelectionBackgroundUnfocused = ListGrid.SelectionBackground;
            ListGrid.SelectionBorder = new BorderLine(Colors.White);
            ListGrid.DefaultRowHeight = 36;
            // With vertical scrolling off, rows past the visible area are not reached by
            // scrolling; that is also how they come out when the grid is saved as PDF.
            ListGrid.VerticalScrollMode = VerticalScrollMode.Disabled;
            ListGrid.HighlightHeader = HighlightHeader.None;
            ListGrid.CanUserResizeRows = false;
            ListGrid.CanUserResizeColumns = false;
            ListGrid.CanUserCutCopyPaste = false;
            ListGrid.ClipboardOptions = ClipboardOptions.None;
            ListGrid.ClipboardPasteOptions = ClipboardPasteOptions.All;
            ListGrid.CanUserFilterColumns = false;
            ListGrid.HorizontalGridLine = new BorderLine(Colors.Black);
            ListGrid.VerticalGridLine = new BorderLine(Colors.Black);
            ListGrid.CanUserAutoFitRows = true;
            ListGrid.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));

            // Incremented after each column, so the block order sets each column's index.
            var column = 0;

            ListGrid.Columns[column].DataField = new PropertyDataField { Property = "Id" };
            // Width 0 hides the Id column, but ListGrid_MouseDoubleClick can still read its value.
            ListGrid.Columns[column].Width = 0;
            ListGrid.Columns[column].Name = "Id";
            ListGrid.Columns[column].Focusable = false;
            ListGrid.Columns[column].TabIndex = column;
            ListGrid.Columns[column].CellType = new NumberCellType();
            ListGrid.Columns[column].VerticalAlignment = CellVerticalAlignment.Center;
            column++;

            ListGrid.Columns[column].DataField = new PropertyDataField { Property = "StartDate" };
            ListGrid.Columns[column].Width = 140;
            ListGrid.Columns[column].Name = "StartDate";
            ListGrid.Columns[column].Focusable = false;
            ListGrid.Columns[column].TabIndex = column;
            ListGrid.Columns[column].HorizontalAlignment = CellHorizontalAlignment.Left;
            ListGrid.Columns[column].CellType = new TextCellType();
            ListGrid.Columns[column].VerticalAlignment = CellVerticalAlignment.Center;
            column++;

            ListGrid.Columns[column].DataField = new PropertyDataField { Property = "StartTime" };
            ListGrid.Columns[column].Width = 80;
            ListGrid.Columns[column].Name = "StartTime";
            ListGrid.Columns[column].Focusable = false;
            ListGrid.Columns[column].TabIndex = column;
            ListGrid.Columns[column].HorizontalAlignment = CellHorizontalAlignment.Left;
            ListGrid.Columns[column].CellType = new TextCellType();
            ListGrid.Columns[column].VerticalAlignment = CellVerticalAlignment.Center;
            column++;

            ListGrid.Columns[column].DataField = new PropertyDataField { Property = "EndDate" };
            ListGrid.Columns[column].Width = 140;
            ListGrid.Columns[column].Name = "EndDate";
            ListGrid.Columns[column].Focusable = false;
            ListGrid.Columns[column].TabIndex = column;
            ListGrid.Columns[column].HorizontalAlignment = CellHorizontalAlignment.Left;
            ListGrid.Columns[column].CellType = new TextCellType();
            ListGrid.Columns[column].VerticalAlignment = CellVerticalAlignment.Center;
            column++;

            ListGrid.Columns[column].DataField = new PropertyDataField { Property = "EndTime" };
            ListGrid.Columns[column].Width = 80;
            ListGrid.Columns[column].Name = "EndTime";
            ListGrid.Columns[column].Focusable = false;
            ListGrid.Columns[column].TabIndex = column;
            ListGrid.Columns[column].HorizontalAlignment = CellHorizontalAlignment.Left;
            ListGrid.Columns[column].CellType = new TextCellType();
            ListGrid.Columns[column].VerticalAlignment = CellVerticalAlignment.Center;
            column++;

            ListGrid.Columns[column].DataField = new PropertyDataField { Property = "EventType" };
            ListGrid.Columns[column].Width = 120;
            ListGrid.Columns[column].Name = "EventType";
            ListGrid.Columns[column].Focusable = false;
            ListGrid.Columns[column].TabIndex = column;
            ListGrid.Columns[column].HorizontalAlignment = CellHorizontalAlignment.Left;
            ListGrid.Columns[column].CellType = new TextCellType();
            ListGrid.Columns[column].VerticalAlignment = CellVerticalAlignment.Center;
            column++;

            // The title column is wide and wraps over several lines; AutoFitRows in RedrawList
            // then sizes each row to its wrapped text.
            ListGrid.Columns[column].DataField = new PropertyDataField { Property = "event_title" };
            ListGrid.Columns[column].Width = 1200;
            ListGrid.Columns[column].Name = "event_title";
            ListGrid.Columns[column].Focusable = false;
            ListGrid.Columns[column].TabIndex = column;
            ListGrid.Columns[column].HorizontalAlignment = CellHorizontalAlignment.General;
            ListGrid.Columns[column].CellType = new TextCellType
            {
                TextWrapping = TextWrapping.Wrap,
                Multiline = true
            };
            ListGrid.Columns[column].VerticalAlignment = CellVerticalAlignment.Center;
            ListGrid.Columns[column].Padding = new Thickness(5);
        }

        /// <summary>
        /// Cancels every view-mode change reported through this event, so the mode stays as this
        /// class's handlers set it.
        /// </summary>
        private void XamScheduleView1_CurrentViewModeChanging(object sender, CurrentViewModeChangingEventArgs e)
        {
            e.Cancel = true;
        }

        private void Daily_Click(object sender, RoutedEventArgs e)
        {
            // Ignored while a load is running, and also when the day calendar is already showing;
            // coming from the list view it still goes ahead.
            if (_ViewModel.IsBusy) return;
            if (!_ViewModel.IsList && XamScheduleView1.CurrentViewMode.Equals(OutlookCalendarViewMode.DayViewDay)) return;

            _ViewModel.IsBusy = true;
            _ViewModel.IsList = false;

            CalendarErea.Visibility = Visibility.Visible;
            ListArea.Visibility = Visibility.Collapsed;

            // Setting MonthView first makes DayViewDay a real change even when the mode was
            // already DayViewDay, as it is after returning from the list view.
            XamScheduleView1.CurrentViewMode = OutlookCalendarViewMode.MonthView;
            XamScheduleView1.CurrentViewMode = OutlookCalendarViewMode.DayViewDay;
            _ViewModel.IsCompletedGetData = false;
            // The new range is anchored at the start of the current range, so the shown period
            // moves to the day containing that start.
            _ViewModel.SetRangeDate("DayViewDay", _ViewModel.CurrentDateRange.Start);

            Task.Run(() =>
            {
                _ViewModel.SearchData();
            });
        }

        private void Weekly_Click(object sender, RoutedEventArgs e)
        {
            if (_ViewModel.IsBusy) return;
            if (!_ViewModel.IsList && XamScheduleView1.CurrentViewMode.Equals(OutlookCalendarViewMode.DayViewWeek)) return;

            _ViewModel.IsBusy = true;
            _ViewModel.IsList = false;

            CalendarErea.Visibility = Visibility.Visible;
            ListArea.Visibility = Visibility.Collapsed;

            // Unlike the day and month handlers, this sets the mode only once, with no toggle
            // through another mode first.
            XamScheduleView1.CurrentViewMode = OutlookCalendarViewMode.DayViewWeek;
            _ViewModel.IsCompletedGetData = false;
            _ViewModel.SetRangeDate("DayViewWeek", _ViewModel.CurrentDateRange.Start);

            Task.Run(() =>
            {
                _ViewModel.SearchData();
            });
        }

        private void Monthly_Click(object sender, RoutedEventArgs e)
        {
            if (_ViewModel.IsBusy) return;
            if (!_ViewModel.IsList && XamScheduleView1.CurrentViewMode.Equals(OutlookCalendarViewMode.MonthView)) return;

            _ViewModel.IsBusy = true;
            _ViewModel.IsList = false;

            CalendarErea.Visibility = Visibility.Visible;
            ListArea.Visibility = Visibility.Collapsed;

            // Toggling through DayViewDay first makes MonthView a real change, even when it was
            // already the mode.
            XamScheduleView1.CurrentViewMode = OutlookCalendarViewMode.DayViewDay;
            XamScheduleView1.CurrentViewMode = OutlookCalendarViewMode.MonthView;
            _ViewModel.IsCompletedGetData = false;
            _ViewModel.SetRangeDate("MonthView", _ViewModel.CurrentDateRange.Start);

            Task.Run(() =>
            {
                _ViewModel.SearchData();
            });
        }

        private void List_Click(object sender, RoutedEventArgs e)
        {
            if (_ViewModel.IsBusy) return;
            if (_ViewModel.IsList) return;

            _ViewModel.IsBusy = true;
            _ViewModel.IsList = true;

            // The list keeps no calendar position: SetRangeNow resets the range for "ListView"
            // instead of reusing CurrentDateRange.
            CalendarErea.Visibility = Visibility.Collapsed;
            ListArea.Visibility = Visibility.Visible;

            _ViewModel.IsCompletedGetData = false;
            _ViewModel.SetRangeNow("ListView");

            Task.Run(() =>
            {
                _ViewModel.SearchData();
            });
        }

        private void DispatchInitCalendar()
        {
            // Invoke is synchronous, so the calling worker thread waits until InitCalendar has
            // finished on the UI thread.
            this.Dispatcher.Invoke(new InitCalendarDelegate(InitCalendar));
        }

        private void InitCalendar()
        {
            // Later calls do nothing, so they also leave IsBusy unchanged.
            if (!_Initialized)
            {
                _Initialized = true;
                _ViewModel.IsInitialized = true;
                if (XamScheduleView1.CurrentViewMode == OutlookCalendarViewMode.MonthView)
                {
                    // モード再セット
                    XamScheduleView1.SelectedTimeRange = _ViewModel.GetDateRange(_ViewModel.CurrentDate);
                    // Switching to DayViewDay and back makes the month view redraw around the
                    // newly selected range.
                    XamScheduleView1.CurrentViewMode = OutlookCalendarViewMode.DayViewDay;
                    XamScheduleView1.CurrentViewMode = OutlookCalendarViewMode.MonthView;
                }

                _ViewModel.IsBusy = false;
            }
        }

        private void DispatchRedrawList()
        {
            // Blocks the caller until the grid has been rebuilt on the UI thread.
            this.Dispatcher.Invoke(new RedrawListDelegate(RedrawList));
        }

        private void RedrawList()
        {
            Cell oldCell = null;

            // 検索結果（開始日時順）をリストの行にする
            ListGrid.ItemsSource = _ViewModel.EventRecordsForList;

            // Merges the date cell over adjacent rows that share a start date. With dates A, A, B:
            // row 0 becomes oldCell; row 1 matches, so cell (0,1) gets RowSpan 2 and row 1 loses
            // its top borders; row 2 differs and becomes the new oldCell. Only adjacent rows
            // merge, so grouping depends on the start-time order of the records.
            for (int rowindex = 0; rowindex < ListGrid.RowCount; rowindex++)
            {
                // ２列目（開始日）のセルを取得
                var cell = ListGrid.Cells[rowindex, 1];

                // Blank cells compare as "", so two adjacent rows with empty start dates are
                // merged as well.
                if (oldCell == null
                    || !GetCellText(cell).Equals(GetCellText(oldCell)))
                {
                    oldCell = cell;
                }
                else
                {
                    oldCell.RowSpan++;
                    // Borders are removed from column 2 onward only; column 1 is covered by the
                    // merged cell, and column 0 has zero width.
                    for (int columnIndex = 2; columnIndex < ListGrid.ColumnCount; columnIndex++)
                    {
                        ListGrid.Cells[rowindex, columnIndex].BorderTop = new BorderLine(Colors.Black, BorderLineStyle.None);
                    }
                }
            }

            ListGrid.AutoFitRows();
            // The guard skips positioning when there are no rows; otherwise the active cell goes
            // to the first row's hidden Id column.
            if (ListGrid.Rows.Count > 0) ListGrid.ActiveCellPosition = new CellPosition(0, 0);

            _ViewModel.IsBusy = false;
        }

        /// <summary>
        /// Maps null cells and null, empty or whitespace text to "", so the comparison in
        /// RedrawList never calls Equals on null.
        /// </summary>
        private string GetCellText(Cell cell)
        {
            if (cell == null)
            {
                return "";
            }
            if (string.IsNullOrWhiteSpace(cell.Text))
            {
                return "";
            }
            return cell.Text;
        }

        private void XamScheduleDataManager1_ActivityDialogDisplaying(object sender, ActivityDialogDisplayingEventArgs e)
        {
            var viewModel = this.DataContext as X_1ViewModel;
            // Suppresses the schedule control's own activity dialog; the view model's editor opens
            // instead, in the current mode.
            e.Cancel = true;

            // The cast with as gives null for an activity that is not an Appointment.
            viewModel.ScheduleCrudOpen(e.Activity as Appointment, GetMode());
        }

        private void Today_Click(object sender, RoutedEventArgs e)
        {
            _ViewModel.IsBusy = true;
            // Today's date becomes the current date and the selected range before the view is
            // refreshed.
            _ViewModel.CurrentDate = _ViewModel.GetDateTimeToday();
            XamScheduleView1.SelectedTimeRange = _ViewModel.GetDateRange(_ViewModel.CurrentDate);

            // Month view only: the same DayViewDay and back toggle redraws it around the new
            // selection.
            if (XamScheduleView1.CurrentViewMode.Equals(OutlookCalendarViewMode.MonthView))
            {
                XamScheduleView1.CurrentViewMode = OutlookCalendarViewMode.DayViewDay;
                XamScheduleView1.CurrentViewMode = OutlookCalendarViewMode.MonthView;
            }

            _ViewModel.IsCompletedGetData = false;
            // Resets the range to the current period for whatever mode GetMode reports, including
            // the list.
            _ViewModel.SetRangeNow(GetMode());

            Task.Run(() =>
            {
                _ViewModel.SearchData();
            });
        }

        private void Prev_Click(object sender, RoutedEventArgs e)
        {
            _ViewModel.IsBusy = true;
            _ViewModel.IsCompletedGetData = false;
            // Moves the range back one period of the current mode, given as the mode string.
            _ViewModel.SetRange(GetMode(), -1);

            Task.Run(() =>
            {
                _ViewModel.SearchData();
            });
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            _ViewModel.IsBusy = true;
            _ViewModel.IsCompletedGetData = false;
            // Moves the range forward one period of the current mode.
            _ViewModel.SetRange(GetMode(), 1);

            Task.Run(() =>
            {
                _ViewModel.SearchData();
            });
        }

        private string GetMode()
        {
            DateRange dateRange = XamScheduleView1.CurrentViewDateRange;

            // The list wins whenever it is visible, whatever mode the hidden calendar is in.
            if (ListArea.Visibility == Visibility.Visible)
                return "ListView";

            // The enum name, such as "DayViewDay", "DayViewWeek" or "MonthView", is the same
            // string the view buttons pass to SetRangeDate.
            return XamScheduleView1.CurrentViewMode.ToString();
        }

        private void ListGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            CellHitTestInfo cellHit = ListGrid.HitTest(e.GetPosition(ListGrid)) as CellHitTestInfo;
            // RowIndex -1 means the hit landed outside any data row, so nothing opens.
            if ((cellHit != null) && (cellHit.RowIndex > -1))
            {
                // Column 0 is the hidden Id column; its value is unboxed as an int and matched
                // against the list's source records.
                int id = (int)ListGrid[cellHit.RowIndex, 0].Value;
                EventsSchedules eventsSchedules = _ViewModel.EventRecordsForList.Where(w => w.Id == id).FirstOrDefault();

                // Builds the same Appointment shape the calendar supplies, so the list and the
                // calendar open the same editor.
                Appointment appointment = new Appointment()
                {
                    Id = eventsSchedules.Id.ToString(),
                    Start = eventsSchedules.Start,
                    End = eventsSchedules.End,
                    Subject = eventsSchedules.Subject,
                    Description = eventsSchedules.Description,
                    Location = eventsSchedules.Location
                };

                _ViewModel.ScheduleCrudOpen(appointment, GetMode());
            }
        }

        private void Reload_Click(object sender, RoutedEventArgs e)
        {
            // Searches again over the current range and mode, with no range change.
            _ViewModel.IsBusy = true;
            _ViewModel.IsCompletedGetData = false;

            Task.Run(() =>
            {
                _ViewModel.SearchData();
            });
        }

        private void EventCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _ViewModel.IsBusy = true;
            _ViewModel.IsCompletedGetData = false;

            Task.Run(() =>
            {
                // Runs the event-type filter off the UI thread, like a search.
                _ViewModel.FilterEventType();
            });
        }

        private void XamScheduleDataManager1_ActivityChanging(object sender, ActivityChangingEventArgs e)
        {
            // Only a change to Start or End (a drag or resize in the calendar) is checked; other
            // edits pass through unchecked.
            if (!e.Activity.Start.Equals(e.OriginalActivityData.Start) || !e.Activity.End.Equals(e.OriginalActivityData.End))
            {
                if (!_ViewModel.CheckLockFlag((Appointment)e.Activity))
                {
                    // Cancelling rejects the move when CheckLockFlag returns false.
                    e.Cancel = true;
                    return;
                }

                // Sets IsBusy before the view model saves the new times.
                _ViewModel.IsBusy = true;
                _ViewModel.UpdateEventsForDragDrop((Appointment)e.Activity);
            }
        }

        private void Output_Click(object sender, RoutedEventArgs e)
        {
            // The calendar's view mode is logged even when the list is what gets exported.
            _ViewModel.AddOperationLog("X_1", "出力", XamScheduleView1.CurrentViewMode.ToString());

            if (_ViewModel.IsList)
            {
                OutputPdfList();
            }
            else
            {
                var fname = "";
                // The default file name follows the view. Day and week views switch to 3-hour
                // slots for the snapshot, 8 rows per day instead of 48 at 30 minutes.
                switch (XamScheduleView1.CurrentViewMode)
                {
                    case OutlookCalendarViewMode.DayViewDay:
                        fname = "スケジュール（日別）";
                        XamScheduleView1.TimeslotInterval = new TimeSpan(3, 0, 0); // 3時間間隔
                        break;
                    case OutlookCalendarViewMode.DayViewWeek:
                        fname = "スケジュール（週別）";
                        XamScheduleView1.TimeslotInterval = new TimeSpan(3, 0, 0); // 3時間間隔
                        break;
                    default:
                        fname = "スケジュール（月別）";
                        break;
                }

                OutputPdfCalendar(fname);

                // Applied after every calendar export, month view included, so the control always
                // ends up with 30-minute slots.
                XamScheduleView1.TimeslotInterval = new TimeSpan(0, 30, 0); // 半時間間隔
            }
        }

        private void OutputPdfList()
        {
            // IsBusy covers the whole export and is cleared in finally, also when the dialog is
            // cancelled or saving fails.
            _ViewModel.IsBusy = true;

            try
            {

                var saveFileName = "スケジュール（リスト）";

                System.Windows.Forms.SaveFileDialog saveFileDialog = GetSaveFileDialog(saveFileName);

                if (saveFileDialog != null)
                {

                    // One page wide means wide columns are scaled down to fit the width; headers
                    // are hidden because the grid hides them too.
                    var exportSettings = new PrintPdfSettings()
                    {
                        FitPagesWide = 1,
                        PrintColumnHeader = PrintHeader.Hide,
                        PrintRowHeader = PrintHeader.Hide,
                        PageOrientation = PrintPageOrientation.Portrait
                    };

                    ListGrid.SavePdf(saveFileDialog.FileName, exportSettings);

                    PeldeRel.Helpers.ShowMessage.ShowInfoMessages("ファイルを出力しました。");
                }
            }
            catch (Exception e)
            {
                // The full exception goes to the log; the user sees only the generic E0070
                // message.
                _ViewModel.Logger.Error($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} PDF出力（リスト）でエラー発生 {e.Message}\r\n{e.StackTrace}");
                PeldeRel.Helpers.ShowMessage.ShowErrorMessages(MessageError.E0070);
            }
            finally
            {
                _ViewModel.IsBusy = false;
            }
        }

        private void OutputPdfCalendar(string fname)
        {
            // Same busy handling as the list export: set here, always cleared in finally.
            _ViewModel.IsBusy = true;

            try
            {
                var saveFileName = fname;

                System.Windows.Forms.SaveFileDialog saveFileDialog = GetSaveFileDialog(saveFileName);

                if (saveFileDialog != null)
                {
                    // A factor of 1.0 gives one pixel per device-independent unit at 96 DPI; a
                    // control 1024.6 by 700.2 wide renders to a 1024 by 700 bitmap.
                    var dpi = 1.0;
                    var size = new Size(XamScheduleView1.ActualWidth, XamScheduleView1.ActualHeight);
                    var animationImage = new RenderTargetBitmap((int)(size.Width * dpi), (int)(size.Height * dpi), 96 * dpi, 96 * dpi, PixelFormats.Pbgra32);
                    var bitmapImage = new BitmapImage();
                    var encoder = new BmpBitmapEncoder();
                    // Captures the schedule control as it currently looks on screen, in whatever
                    // view and timeslot setting it has.
                    animationImage.Render(XamScheduleView1);
                    encoder.Frames.Add(BitmapFrame.Create(animationImage));

                    Infragistics.Documents.Reports.Graphics.Image image;
                    // The image is built from the BMP data while the stream is still open, before
                    // using disposes it.
                    using (var stream = new MemoryStream())
                    {
                        encoder.Save(stream);
                        image = new Infragistics.Documents.Reports.Graphics.Image(stream);
                    }

                    var _report = new Infragistics.Documents.Reports.Report.Report();
                    var _section = _report.AddSection();

                    // One landscape section holding the snapshot stretched to the page makes a
                    // single-page PDF.
                    _section.AddQuickImage(image).Stretch = true;
                    _section.PageOrientation = PageOrientation.Landscape;
                    _report.Publish(saveFileDialog.FileName, Infragistics.Documents.Reports.Report.FileFormat.PDF);

                    PeldeRel.Helpers.ShowMessage.ShowInfoMessages("ファイルを出力しました。");
                }
            }
            catch (Exception e)
            {
                _ViewModel.Logger.Error($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} {e.Message}\r\n{e.StackTrace}");
                PeldeRel.Helpers.ShowMessage.ShowErrorMessages(MessageError.E0070);
            }
            finally
            {
                _ViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// 保存ダイアログを取得する                
        /// </summary>
        /// <param name="saveFileName">デフォルトファイル名</param>
        /// <returns></returns>
        private System.Windows.Forms.SaveFileDialog GetSaveFileDialog(string saveFileName)
        {
            // Fallback folder is Documents under the user profile, used when no export path has
            // been saved yet.
            var describeFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents");
            var defaultPath = Settings.Default.FileExportPath == string.Empty ? describeFolder : Settings.Default.FileExportPath;
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog()
            {
                FileName = saveFileName,
                Filter = "PDFファイル(*.pdf)|*.pdf",
                FilterIndex = 0,
                InitialDirectory = defaultPath
            };

            // A return of null means the user cancelled, and both export methods skip output in
            // that case.
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var outputFolderPath = Path.GetDirectoryName(saveFileDialog.FileName);
                // Only a folder different from the starting one is saved, so the next export
                // dialog opens there.
                if (defaultPath != outputFolderPath)
                {
                    Settings.Default.FileExportPath = outputFolderPath;
                    Settings.Default.Save();
                }
                return saveFileDialog;
            }
            return null;
        }
    }
}
