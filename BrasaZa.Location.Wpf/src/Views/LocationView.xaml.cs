/*
 * Code-behind for a chart-based location view. It wires chart events and hands chart objects and
 * callbacks to the ILocationView in DataContext, so the view model does the drawing. Chart setup
 * is deferred: chart Loaded subscribes to one CompositionTarget.Rendering tick that runs InitChart
 * and then unsubscribes. _isChartLoaded gates the size, range and mouse handlers. A click counts
 * only when the click position exactly equals the recorded mouse-down position, both for the chart
 * and for reader annotations. The window's Closing event detaches most chart subscriptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.Annotations;
using Arction.Wpf.SemibindableCharting.Axes;
using BrasaZa.Location.Wpf.ViewModels;
using BrasaZa.Location.Wpf.ViewModels.Interfaces;
using BrasaZa.Location.Wpf.VisualElements;

namespace BrasaZa.Location.Wpf.Views
{
	/// <summary>
	/// Interaction logic for LocationView.xaml
	/// </summary>
	public partial class LocationView : UserControl
	{

		#region region PRIVATE FIELDS

		private readonly ILocationView _viewInfo;
		/// <summary>
		/// These keys make a TextBox give up focus in EscapeCheck_KeyUp.
		/// </summary>
		private readonly HashSet<Key> _escapeKeys = new HashSet<Key> { Key.Escape, Key.Enter, Key.Return };

		/// <summary>
		/// The icon is placed off-screen by SetXArrayIcon so it gets laid out and can later be
		/// snapshot into a bitmap.
		/// </summary>
		private readonly XArrayIcon XArrayIcon = new XArrayIcon();	
		private bool _isChartLoaded;
		/// <summary>
		/// This caches the icon snapshot; once it is set, BitmapFrameFromXArrayIcon returns early.
		/// </summary>
		private BitmapFrame _xarrayImageBitmapFrame;

		/// <summary>
		/// These are defaults that LoadThemeResources may replace from resources.
		/// </summary>
		private Color _lightThemeForeColor = Colors.DarkBlue;
		private Color _darkThemeForeColor = Colors.Teal;

		private Point _mouseDownClickPos = new Point(1, 1);
		private Point _readerMouseDownPos = new Point(1, 1);

		#endregion

		public LocationView()
		{

			InitializeComponent();
			LocationChart.ChartRenderOptions.DeviceType = RendererDeviceType.Auto;

			LocationChart.Loaded += LocationChart_Loaded;
			LocationChart.ChartMessage += LocationChart_ChartMessage;
			LocationChart.MouseClick += LocationChart_MouseClick;
			LocationChart.MouseDown += LocationChart_MouseDown;
			LocationChart.ViewXY.XAxes[0].RangeChanged += LocationView_RangeChanged;
			LocationChart.ViewXY.YAxes[0].RangeChanged += LocationView_RangeChanged;
			LocationChart.SizeChanged += LocationChart_SizeChanged;
			LocationChart.Unloaded += LocationChart_Unloaded;

			LoadThemeResources();
			SetXArrayIcon();

			// DataContext must already be an ILocationView here; otherwise _viewInfo is null and
			// the next line throws.
			_viewInfo = DataContext as ILocationView;
			_viewInfo.Maps = LocationChart.ViewXY.Maps;
			_viewInfo.XAxis = LocationChart.ViewXY.XAxes[0];
			_viewInfo.YAxis = LocationChart.ViewXY.YAxes[0];
			_viewInfo.XYView = LocationChart.ViewXY;
			// These delegates let the view model trigger theme setup and batch chart updates
			// without referencing the control.
			_viewInfo.InitializeView = OnInitializeEvent;
			_viewInfo.UIBeginUpdate = OnBeginUpdate;
			_viewInfo.UIEndUpdate = OnEndUpdate;
			_viewInfo.UpdateLayout = LocationChart.UpdateLayout;
			_viewInfo.SetResetReaderEvents = SetResetReaderEvents;

			// Loaded is used only to reach the parent window for its Closing event.
			Loaded += LocationView_Loaded;
		}

		private void LocationChart_Unloaded(object sender, RoutedEventArgs e)
		{
			_isChartLoaded = false;
		}

		#region Event Handlers

		private void LocationChart_Loaded(object sender, RoutedEventArgs e)
		{
			// Chart is rendered after rendering and layout passes are ended
			CompositionTarget.Rendering += CompositionTarget_Rendering;

			_isChartLoaded = true;
		}

		private void CompositionTarget_Rendering(object sender, EventArgs e)
		{
			InitChart();
			// Unsubscribing after the first frame makes InitChart run once per chart Loaded event.
			CompositionTarget.Rendering -= CompositionTarget_Rendering;
		}

		private void LocationChart_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (!_isChartLoaded)													return;

			// BeginUpdate and EndUpdate batch the view model's changes into one redraw.
			LocationChart.BeginUpdate();
			_viewInfo.OnSizeChanged();
			LocationChart.UpdateLayout();
			LocationChart.EndUpdate();
		}

		private void LocationView_RangeChanged(object sender, RangeChangedEventArgs e)
		{

			if (!_isChartLoaded)													return;

			LocationChart.BeginUpdate();

			// Keeps min and max in Y axis so that axis doesn't collapse on the corners/edges of view
			if (sender == LocationChart.ViewXY.YAxes[0])
			{
				// Only Y-axis changes are checked. At either limit, both axes reset to [-100000,
				// 100000] and this render is cancelled; for example, zooming Y out to a max of
				// 150000 snaps both axes back.
				if (e.NewMax >= 100000 || e.NewMin <= -100000)
				{
					LocationChart.ViewXY.XAxes[0].Maximum = 100000;
					LocationChart.ViewXY.XAxes[0].Minimum = -100000;
					LocationChart.ViewXY.YAxes[0].Maximum = 100000;
					LocationChart.ViewXY.YAxes[0].Minimum = -100000;
					e.CancelRendering = true;
				}
				else
				{
					_viewInfo.OnRangeChanged();
				}
			}
			else																
			{		  				
				// X-axis range changes are always forwarded.
				_viewInfo.OnRangeChanged();
			}

			LocationChart.UpdateLayout();
			LocationChart.EndUpdate();
		}

		private void LocationChart_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (!_isChartLoaded)													return;

			_mouseDownClickPos = e.GetPosition(LocationChart);
		}

		private void LocationChart_MouseClick(object sender, MouseButtonEventArgs e)
		{

			if (!_isChartLoaded)													return;

			Point clickPos = Mouse.GetPosition(LocationChart);

			// check if it was click event
			if (_mouseDownClickPos != clickPos)										return;							

			// get coordinates / position on click
			LocationChart.ViewXY.XAxes[0].CoordToValue((int) clickPos.X, out double x, false, true);
			LocationChart.ViewXY.YAxes[0].CoordToValue((float) (int) clickPos.Y, out double y);
			
			// The Point is reused to carry axis values instead of pixels.
			clickPos.X = x;
			clickPos.Y = y;

			_viewInfo.OnMouseClick(clickPos);
		}

		private void LocationChart_MouseMove(object sender, MouseEventArgs e)
		{
			if (!_isChartLoaded)													return;

			Point mousePosition = Mouse.GetPosition(LocationChart);
			// This uses the same pixel-to-axis conversion as the click handler before forwarding
			// to the view model.
			LocationChart.ViewXY.XAxes[0].CoordToValue((int) mousePosition.X, out double x, false, true);
			LocationChart.ViewXY.YAxes[0].CoordToValue((float) (int) mousePosition.Y, out double y);

			_viewInfo.OnMouseMove(x, y);
		}

		#endregion

		private void LoadThemeResources()
		{
			_darkThemeForeColor = Colors.Teal;
			var color = TryFindResource("SecondaryAccentColor");
			// The resource is read as an object, turned into text and parsed into a Color. A
			// missing resource keeps the default set above.
			if (color != null) _darkThemeForeColor = (Color) ColorConverter.ConvertFromString(color.ToString());

			_lightThemeForeColor = Colors.DarkBlue;
			color = TryFindResource("AccentBaseColor");
			if (color != null) _lightThemeForeColor = (Color) ColorConverter.ConvertFromString(color.ToString());
		}

		private void LocationChart_ChartMessage(ChartMessageInfo info) { }

		private void OnInitializeEvent()
		{	

			// The icon bitmap is prepared before the theme is applied, and it is created only on
			// the first successful call.
			BitmapFrameFromXArrayIcon();

			// Both branches use DarkGray lines; they differ only in chart theme and
			// ThemeForeColor.
			if (_viewInfo.IsDarkTheme)
			{
				LocationChart.ColorTheme = ColorTheme.DarkGradient;

				LocationChart.ViewXY.ConstantLines[0].LineStyle.Color = Colors.DarkGray;							
				LocationChart.ViewXY.LineSeriesCursors[0].LineStyle.Color = Colors.DarkGray;

				_viewInfo.ThemeForeColor = _darkThemeForeColor;
			}
			else
			{
				LocationChart.ColorTheme = ColorTheme.GrayGradient;
				LocationChart.ViewXY.ConstantLines[0].LineStyle.Color = Colors.DarkGray;
				LocationChart.ViewXY.LineSeriesCursors[0].LineStyle.Color = Colors.DarkGray;

				_viewInfo.ThemeForeColor = _lightThemeForeColor;
			}

		}

		private void OnEndUpdate() { LocationChart.EndUpdate(); }

		private void OnBeginUpdate() { LocationChart.BeginUpdate(); }

		private void LocationView_Loaded(object sender, RoutedEventArgs e)
		{
			Window.GetWindow(this).Closing += Window_Closing;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// This detaches the view's Loaded handler, the view model's InitializeView callback,
			// and the chart message, mouse, range and size handlers.
			Loaded -= LocationView_Loaded;

			_viewInfo.InitializeView -= OnInitializeEvent;
			LocationChart.ChartMessage -= LocationChart_ChartMessage;
			LocationChart.MouseClick -= LocationChart_MouseClick;
			LocationChart.MouseDown -= LocationChart_MouseDown;
			LocationChart.ViewXY.XAxes[0].RangeChanged -= LocationView_RangeChanged;
			LocationChart.ViewXY.YAxes[0].RangeChanged -= LocationView_RangeChanged;
			LocationChart.SizeChanged -= LocationChart_SizeChanged;

		}

		#region Chart Initialization

		private void SetXArrayIcon()
		{
			// Negative offsets keep the icon outside the visible area while it still takes part in
			// layout, so RenderSize becomes non-zero.
			var w = new Canvas();
			w.Children.Add(XArrayIcon);
			root.Children.Add(w);
			Canvas.SetLeft(XArrayIcon, -300);
			Canvas.SetTop(XArrayIcon, -300);
		}

		private void InitChart()
		{
			LocationChart.BeginUpdate();

			// OnInitializeEvent may later override this theme and line color.
			LocationChart.ColorTheme = ColorTheme.GrayGradient;
			LocationChart.ViewXY.ConstantLines[0].LineStyle.Color = Colors.Gray;

			// Turn off legend boxes
			foreach (var legendB in LocationChart.ViewXY.LegendBoxes)
			{
				legendB.Visible = false;
			}

			// The view model's first-render work runs inside the same update batch.
			_viewInfo.OnViewInitialRender();

			LocationChart.UpdateLayout();
			LocationChart.EndUpdate();
		}

		/// <summary>
		/// The view model calls this with true to attach reader handlers and with false to detach
		/// them. Calling it with true twice attaches them twice.
		/// </summary>
		private void SetResetReaderEvents(bool isSetEvents, AnnotationXY reader)
		{
			if (isSetEvents)
			{
				reader.MouseOverOn += Reader_MouseOverOn;
				reader.MouseOverOff += Reader_MouseOverOff;
				reader.MouseDown += Reader_MouseDown;
				reader.MouseClick += Reader_MouseClick;
			}
			else
			{
				reader.MouseOverOn -= Reader_MouseOverOn;
				reader.MouseOverOff -= Reader_MouseOverOff;
				reader.MouseDown -= Reader_MouseDown;
				reader.MouseClick -= Reader_MouseClick;
			}
		}
		#endregion

		private void Reader_MouseClick(object sender, MouseEventArgs e)
		{
			// This is the same exact-position click check as on the chart, but measured relative
			// to the reader element.
			if (_readerMouseDownPos != e.GetPosition(sender as IInputElement)) return;

			_viewInfo.OnReaderMouseClick(sender);
		}

		private void Reader_MouseDown(object sender, MouseEventArgs e)
		{ _readerMouseDownPos = e.GetPosition(sender as IInputElement); }

		private void Reader_MouseOverOn(object sender, MouseEventArgs e)
		{ _viewInfo.OnReaderMouseOverOn(sender); }

		private void Reader_MouseOverOff(object sender, MouseEventArgs e)
		{ _viewInfo.OnReaderMouseOverOff(sender); }

		private void BitmapFrameFromXArrayIcon(double scale = 2)
		{

			if (_xarrayImageBitmapFrame != null) { return; }

			// A zero height means the icon has not been laid out yet, so no bitmap is made and the
			// view model receives the current null.
			if (XArrayIcon != null && XArrayIcon.RenderSize.Height != 0)
			{
				try
				{
					double h = XArrayIcon.RenderSize.Height;
					double w = XArrayIcon.RenderSize.Width;
					// For example, a 20×30 icon at scale 2 gives a 40×60 pixel bitmap at 96 DPI.
					double newH = h * scale;
					var target = new RenderTargetBitmap((int)(w * scale), (int)newH, 96, 96, PixelFormats.Pbgra32);
					var brush = new VisualBrush(XArrayIcon);
					var visual = new DrawingVisual();
					var drawingContext = visual.RenderOpen();

					using (drawingContext)
					{
						// The icon's w×h rectangle is scaled to fill the enlarged bitmap.
						drawingContext.PushTransform(new ScaleTransform(scale, scale));
						drawingContext.DrawRectangle(brush, null, new Rect(new Point(0, 0), new Point(w, h)));
					}

					target.Render(visual);

					BitmapEncoder encoder = new PngBitmapEncoder();
					encoder.Frames.Add(BitmapFrame.Create(target));

					var memory = new MemoryStream();
					encoder.Save(memory);
					// The stream is rewound so BitmapFrame.Create decodes the PNG from its start.
					memory.Position = 0;

					_xarrayImageBitmapFrame = BitmapFrame.Create(memory);
				}
				catch (Exception)
				{
					// Because the field stays null after a failure, the next call tries again.
					_xarrayImageBitmapFrame = null;
				}
			}

			// The current value is passed on every call, even when it is null.
			_viewInfo.XarrayBitmapFrame = _xarrayImageBitmapFrame;
		}

		private void EscapeCheck_KeyUp(object sender, KeyEventArgs e)
		{
			// Escape, Enter or Return in a TextBox clears both its scoped logical focus and
			// keyboard focus. Other senders are ignored.
			if (_escapeKeys.Contains(e.Key))
			{
				if (sender is TextBox box)
				{
					FocusManager.SetFocusedElement(FocusManager.GetFocusScope(box), null);
					Keyboard.ClearFocus();
				}
			}
		}
	}
}
