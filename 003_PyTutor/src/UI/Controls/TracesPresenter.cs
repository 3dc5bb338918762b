/*
 * A templated control that steps through a collection of visualizer traces using a one-based step
 * number. For each step it shows the source line, the standard output, the object graph, and any
 * input prompt or exception panel. LoadTraces sets Traces, which notifies TotalSteps and
 * SourceScript and resets VisualTrace; it then sets CurrentStep, whose setter refreshes the
 * navigation commands and calls UpdateCurrentTrace to dispatch on the trace type. OnApplyTemplate
 * caches the named template parts and binds them back to this control's own properties. Because
 * any part may be absent, later code checks it for null. ArrangeWindows lays out the three
 * LayoutWindows inside the host scroll viewer, and text typed into the input popup leaves the
 * control through the InputFeeded event.
 */
#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using System.Windows.Input;

using Telvelor.Extensions;
using Telvelor.UI.Commands;
using Telvelor.UI.Converters;
using Telvelor.UI.Xaml;
using Telvelor.UI.Xaml.Controls;

using PyTutor.Visualizer;
using PyTutor.Visualizer.ObjectModel;
using PyTutor.Visualizer.Traces;

using Windows.Foundation;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media.Imaging;

namespace PyTutor.UI.Controls
{
	/// <summary>
	/// Represents a control responsible for presenting Visualizer traces.
	/// </summary>
	public class TracesPresenter : Control, INotifyPropertyChanged
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TracesPresenter"/> class.
		/// </summary>
		public TracesPresenter()
		{
			// Makes the platform look up the default style keyed by this type, which supplies the
			// template whose parts OnApplyTemplate reads.
			this.DefaultStyleKey = typeof(TracesPresenter);
			// Layout is redone on load and on resize because ArrangeWindows sizes everything from
			// windowsHost.ActualWidth and ActualHeight, which change with the control's size.
			this.Loaded += this.OnLoaded;
			this.SizeChanged += this.OnSizeChanged;
		}

		/// <summary>
		/// Starts at step 1, the first trace in the collection.
		/// </summary>
		public void LoadTraces(VisualTracesCollection traces)
		{
			this.LoadTraces(traces, 1);
		}

		/// <summary>
		/// Traces must be assigned before CurrentStep, because the CurrentStep setter immediately
		/// reads Traces[step - 1]. Assigning Traces also replaces VisualTrace with an empty
		/// ObservableTrace, so the graph is rebuilt from this step.
		/// </summary>
		public void LoadTraces(VisualTracesCollection traces, int step)
		{
			this.Traces = traces;
			this.CurrentStep = step;
		}

		/// <summary>
		/// Replays the current step into a fresh ObservableTrace. Any exception is swallowed, so a
		/// failed replay leaves the new, empty trace bound to the object graph.
		/// </summary>
		public void Refresh()
		{
			try
			{
				this.VisualTrace = new ObservableTrace();
				this.UpdateCurrentTrace();
			}
			catch
			{

			}
		}

		private void OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			this.ArrangeWindows();
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			this.ArrangeWindows();
		}

		/// <summary>
		/// Renders the trace at the one-based CurrentStep, or does nothing when no traces are
		/// loaded. The exception panel is hidden first so an error shown for an earlier step does
		/// not linger on a normal step.
		/// </summary>
		private void UpdateCurrentTrace()
		{
			if (this.Traces == null) return;

			if (this.exceptionElement != null)
			{
				this.exceptionElement.Visibility = Visibility.Collapsed;
			}

			// For example, CurrentStep 3 reads Traces[2].
			var trace = this.Traces[this.CurrentStep - 1];

			switch (trace.TraceType)
			{

				// Step, Call and Return share one path. Through dynamic, StandardOutput and the
				// VisualTrace.Update overload are resolved at run time against the concrete trace
				// type.
				case VisualizerTraceType.Step:
				case VisualizerTraceType.Call:
				case VisualizerTraceType.Return:
					{
						dynamic dtrace = trace;
						this.StandardOutput = dtrace.StandardOutput;

						this.VisualTrace.Update(dtrace);
					}
					break;

				case VisualizerTraceType.Exception:
					{
						this.ShowException(trace as ExceptionTrace);
					}
					break;

				// The message is the INTERNAL_ERROR_MSG resource with the trace's own Message
				// appended. It goes both to the in-control panel and to a modal dialog titled with
				// the exception type.
				case VisualizerTraceType.RuntimeException:
					{
						string message = PyTutor.Resources.GetString("INTERNAL_ERROR_MSG") + ((dynamic)trace).Message;
						this.ShowException("500 Internal Server Error", message);
						// ShowExceptionDialog is async void and is not awaited, so this method
						// returns before the dialog is closed.
						this.ShowExceptionDialog(message, ((dynamic)trace).ExceptionType + " Raise");
					}
					break;

				case VisualizerTraceType.Overflow:
					{
						var content = PyTutor.Resources.GetString("INSTRUCTION_OVERFLOW_MSG");

						this.ShowException("Instruction Limit Overflow", content);
						this.ShowExceptionDialog(content, PyTutor.Resources.GetString("INSTRUCTION_OVERFLOW"));
					}
					break;

				// The output is updated before the prompt appears, so text printed before the
				// input request is visible while the user types.
				case VisualizerTraceType.Input:
					{
						dynamic dtrace = trace;
						this.StandardOutput = dtrace.StandardOutput;

						this.WaitForUserInput(trace as UserInputTrace);
					}
					break;

				case VisualizerTraceType.InputError:
					{
						dynamic dtrace = trace;
						this.StandardOutput = dtrace.StandardOutput;

						dynamic ndtrace = trace;
						string message = string.Format("{2}\nOn Line {0}, Offset {1}", ndtrace.LineNo, ndtrace.Offset, ndtrace.Message);
						this.ShowException("Error in User Input", message);
						this.ShowExceptionDialog(message, PyTutor.Resources.GetString("INPUT_EXCEPTION_TITLE"));
					}
					break;

				// Any other trace type throws. When reached through the CurrentStep setter the
				// exception reaches the caller, while Refresh swallows it.
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// The command is created on first access. The CurrentStep setter calls
		/// RaiseCanExecuteChanged on it so bound buttons re-evaluate their enabled state.
		/// </summary>
		private RelayCommand _StepUpCommand;
		/// <summary>
		/// Gets the step-up navigation command.
		/// </summary>
		public RelayCommand StepUpCommand
		{
			get
			{
				if (this._StepUpCommand == null)
				{
					this._StepUpCommand = new RelayCommand(this.Execute_StepUpCommand, this.CanExecute_StepUpCommand);
				}

				return this._StepUpCommand;
			}
		}

		private void Execute_StepUpCommand()
		{
			this.CurrentStep += 1;
		}

		/// <summary>
		/// Stepping up stops at the last trace. With no traces TotalSteps is 0, so the command is
		/// disabled.
		/// </summary>
		private bool CanExecute_StepUpCommand()
		{
			return this.CurrentStep < this.TotalSteps;
		}

		private RelayCommand _StepDownCommand;
		/// <summary>
		/// Gets the step-down navigation command.
		/// </summary>
		public RelayCommand StepDownCommand
		{
			get
			{
				if (this._StepDownCommand == null)
				{
					this._StepDownCommand = new RelayCommand(this.Execute_StepDownCommand, this.CanExecute_StepDownCommand);
				}

				return this._StepDownCommand;
			}
		}

		private bool CanExecute_StepDownCommand()
		{
			// The lower bound is 1 because steps are one-based.
			return this.CurrentStep > 1;
		}

		private void Execute_StepDownCommand()
		{
			this.CurrentStep -= 1;
		}

		/// <summary>
		/// Created without a can-execute callback, unlike the two step commands.
		/// </summary>
		private RelayCommand _ResetWindowsCommand;
		public ICommand ResetWindowsCommand
		{
			get
			{
				if (this._ResetWindowsCommand == null)
				{
					this._ResetWindowsCommand = new RelayCommand(this.Execute_ResetWindowsCommand);
				}

				return this._ResetWindowsCommand;
			}
		}

		/// <summary>
		/// Scroll offsets return to 0 and the zoom factor to 1 before re-layout, so the windows are
		/// placed against the unzoomed host.
		/// </summary>
		private void Execute_ResetWindowsCommand()
		{
			if (this.windowsHost != null)
			{
				this.windowsHost.ChangeView(0, 0, 1.0f);
			}

			this.ArrangeWindows();
		}

		/// <summary>
		/// Identifies the <see cref="IsWindowsInteractive"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IsWindowsInteractiveProperty = DependencyProperty.Register("IsWindowsInteractive", typeof(bool), typeof(TracesPresenter), new PropertyMetadata(false, OnIsWindowsInteractivePropertyChanged));

		/// <summary>
		/// Gets or sets a boolean value that indicates whether 
		/// the windows is to be interactive.
		/// </summary>
		public bool IsWindowsInteractive
		{
			get { return (bool)this.GetValue(IsWindowsInteractiveProperty); }
			set { this.SetValue(IsWindowsInteractiveProperty, value); }
		}

		/// <summary>
		/// Interactive mode enables scroll bars and zoom so the user can pan and move windows
		/// freely. Turning it off resets the view and auto-arranges again. Nothing happens before
		/// the template is applied, because windowsHost is still null then.
		/// </summary>
		private static void OnIsWindowsInteractivePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			TracesPresenter presenter = d as TracesPresenter;
			if (presenter != null && presenter.windowsHost != null)
			{
				if ((bool)e.NewValue)
				{
					presenter.windowsHost.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
					presenter.windowsHost.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
					presenter.windowsHost.ZoomMode = ZoomMode.Enabled;
				}
				else
				{
					presenter.windowsHost.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
					presenter.windowsHost.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
					presenter.windowsHost.ZoomMode = ZoomMode.Disabled;
					presenter.windowsHost.ChangeView(0, 0, 1.0f);

					presenter.ArrangeWindows();
				}
			}
		}

		/// <summary>
		/// Identifies the <see cref="Traces"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TracesProperty = DependencyProperty.Register("Traces", typeof(VisualTracesCollection), typeof(TracesPresenter), new PropertyMetadata(null, OnTracesPropertyChanged));

		/// <summary>
		/// Gets or sets the traces collection.
		/// </summary>
		public VisualTracesCollection Traces
		{
			get { return (VisualTracesCollection)this.GetValue(TracesProperty); }
			set { this.SetValue(TracesProperty, value); }
		}

		private static void OnTracesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var presenter = (TracesPresenter)d;
			presenter.OnTracesChanged((VisualTracesCollection)e.NewValue);
		}

		/// <summary>
		/// Only notifies and clears the graph; CurrentStep is not reset here, which is why
		/// LoadTraces sets it afterwards.
		/// </summary>
		private void OnTracesChanged(VisualTracesCollection newValue)
		{
			this.NotifyPropertyChanged("TotalSteps");
			this.NotifyPropertyChanged("SourceScript");
			this.VisualTrace = new ObservableTrace();
		}

		/// <summary>
		/// One-based; 0 means no step has been shown yet.
		/// </summary>
		private int _CurrentStep = 0;
		/// <summary>
		/// Gets or sets the current step.
		/// </summary>
		public int CurrentStep
		{
			get
			{
				return this._CurrentStep;
			}
			// The setter does not clamp or compare. Assigning the same value still notifies and
			// replays UpdateCurrentTrace into the current VisualTrace. Clamping happens in
			// OnCurrentStepValueChanged, and the commands stay in range through their CanExecute
			// checks.
			set
			{
				this._CurrentStep = value;

				this.NotifyPropertyChanged("CurrentStep");
				// SourceScriptLine is derived from CurrentStep, so it is announced whenever the
				// step changes.
				this.NotifyPropertyChanged("SourceScriptLine");

				this.StepUpCommand.RaiseCanExecuteChanged();
				this.StepDownCommand.RaiseCanExecuteChanged();

				this.UpdateCurrentTrace();
			}
		}

		/// <summary>
		/// Gets the total number of steps in the traces collection.
		/// </summary>
		public int TotalSteps
		{
			get
			{
				if (this.Traces == null) return 0;
				return this.Traces.Count;
			}
		}

		public string SourceScript
		{
			get
			{
				if (this.Traces == null) return string.Empty;
				return this.Traces.Script;
			}
		}

		/// <summary>
		/// Returns the line number of the trace at the current one-based step; bound to the syntax
		/// viewer's selected line.
		/// </summary>
		public int SourceScriptLine
		{
			get
			{
				if (this.Traces == null) return 0;
				return this.Traces[this.CurrentStep - 1].LineNo;
			}
		}

		private ObservableTrace _VisualTrace;
		public ObservableTrace VisualTrace
		{
			get
			{
				return this._VisualTrace;
			}
			// The comparison is by reference, so assigning the same instance raises no
			// notification.
			private set
			{
				if (this._VisualTrace != value)
				{
					this._VisualTrace = value;
					this.NotifyPropertyChanged("VisualTrace");
				}
			}
		}

		private string _StandardOutput;
		public string StandardOutput
		{
			get
			{
				return this._StandardOutput;
			}
			// After new output is bound, the output viewer is scrolled toward its end. The target
			// sits 50 past the current ScrollableHeight so it aims beyond the last line. This only
			// happens while the output window is visible.
			private set
			{
				this._StandardOutput = value;

				this.NotifyPropertyChanged("StandardOutput");

				if (this.outputWindow != null &&
					this.outputWindow.Visibility == Visibility.Visible &&
					this.outputViewer != null)
				{
					this.outputViewer.ChangeView(0, this.outputViewer.ScrollableHeight + 50, null);
				}
			}
		}

		public Visibility SourceCodeVisibility
		{
			get { return (Visibility)this.GetValue(SourceCodeVisibilityProperty); }
			set { this.SetValue(SourceCodeVisibilityProperty, value); }
		}

		public Visibility ObjectGraphVisibility
		{
			get { return (Visibility)this.GetValue(ObjectGraphVisibilityProperty); }
			set { this.SetValue(ObjectGraphVisibilityProperty, value); }
		}

		public Visibility StandardOutputVisibility
		{
			get { return (Visibility)this.GetValue(StandardOutputVisibilityProperty); }
			set { this.SetValue(StandardOutputVisibilityProperty, value); }
		}

		/// <summary>
		/// All three visibility properties are registered in the static constructor and share one
		/// change callback.
		/// </summary>
		public static readonly DependencyProperty SourceCodeVisibilityProperty, ObjectGraphVisibilityProperty, StandardOutputVisibilityProperty;

		/// <summary>
		/// Every window starts visible.
		/// </summary>
		static TracesPresenter()
		{
			SourceCodeVisibilityProperty = DependencyProperty.Register("SourceCodeVisibility", typeof(Visibility), typeof(TracesPresenter), new PropertyMetadata(Visibility.Visible, OnWindowsVisibilityPropertyChanged));
			ObjectGraphVisibilityProperty = DependencyProperty.Register("ObjectGraphVisibility", typeof(Visibility), typeof(TracesPresenter), new PropertyMetadata(Visibility.Visible, OnWindowsVisibilityPropertyChanged));
			StandardOutputVisibilityProperty = DependencyProperty.Register("StandardOutputVisibility", typeof(Visibility), typeof(TracesPresenter), new PropertyMetadata(Visibility.Visible, OnWindowsVisibilityPropertyChanged));
		}

		/// <summary>
		/// Windows are re-arranged only in non-interactive mode, so a layout the user arranged by
		/// hand is kept while interactive.
		/// </summary>
		private static void OnWindowsVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			TracesPresenter presenter = d as TracesPresenter;
			if (presenter != null)
			{
				if (!presenter.IsWindowsInteractive)
				{
					presenter.ArrangeWindows();
				}
			}
		}

		/// <summary>
		/// Each part is fetched with an as-cast, so a missing or differently typed part becomes
		/// null. The binding helpers and event hookups below skip null parts.
		/// </summary>
		protected override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			this.outputViewer = this.GetTemplateChild("OutputViewer") as ScrollViewer;
			this.scriptWindow = this.GetTemplateChild("ScriptWindow") as LayoutWindow;
			this.outputWindow = this.GetTemplateChild("OutputWindow") as LayoutWindow;
			this.objectWindow = this.GetTemplateChild("ObjectWindow") as LayoutWindow;
			this.windowsHost = this.GetTemplateChild("WindowsHost") as ScrollViewer;
			this.inputPopupHost = this.GetTemplateChild("PopupHost") as FrameworkElement;
			this.exceptionElement = this.GetTemplateChild("ExceptionGrid") as FrameworkElement;

			this.BindCommands();
			this.BindProperties();
			this.BindEvents();
		}

		/// <summary>
		/// Each button's Command is bound with the command object as Source, so its enabled state
		/// follows that command's CanExecute.
		/// </summary>
		private void BindCommands()
		{
			this.BindCommand(this.GetTemplateChild("StepUpButton") as Button, this.StepUpCommand);
			this.BindCommand(this.GetTemplateChild("StepDownButton") as Button, this.StepDownCommand);

			this.BindCommand(this.GetTemplateChild("ResetWindowsButton") as Button, this.ResetWindowsCommand);
		}

		private void BindCommand(Button button, ICommand command)
		{
			if (button == null) return;

			Binding binding = new Binding()
			{ Source = command };
			button.SetBinding(ButtonBase.CommandProperty, binding);
		}

		private void BindProperties()
		{
			// Bound two-way so a window hidden from inside the template also updates the
			// visibility property, whose callback re-arranges the remaining windows.
			this.BindProperty(this.scriptWindow, UIElement.VisibilityProperty, "SourceCodeVisibility", BindingMode.TwoWay);
			this.BindProperty(this.outputWindow, UIElement.VisibilityProperty, "StandardOutputVisibility", BindingMode.TwoWay);
			this.BindProperty(this.objectWindow, UIElement.VisibilityProperty, "ObjectGraphVisibility", BindingMode.TwoWay);

			this.BindProperty(this.GetTemplateChild("TotalSteps") as FrameworkElement, TextBlock.TextProperty, "TotalSteps");
			// The step box only receives the value one-way. User edits come back through the
			// Validated handler wired in BindEvents, which clamps them.
			this.BindProperty(this.GetTemplateChild("CurrentStep") as FrameworkElement, TextBox.TextProperty, "CurrentStep");

			this.BindProperty(this.GetTemplateChild("MarkInteractiveButton") as FrameworkElement, ToggleButton.IsCheckedProperty, "IsWindowsInteractive", BindingMode.TwoWay);

			this.BindProperty(this.GetTemplateChild("SourceCodeViewer") as FrameworkElement, SyntaxViewer.TextProperty, "SourceScript");
			this.BindProperty(this.GetTemplateChild("SourceCodeViewer") as FrameworkElement, SyntaxViewer.SelectedLineProperty, "SourceScriptLine");
			this.BindProperty(this.GetTemplateChild("StandardOutput") as FrameworkElement, TextBlock.TextProperty, "StandardOutput");
			this.BindProperty(this.GetTemplateChild("ObjectGraph") as FrameworkElement, ObjectGraph.TraceProperty, "VisualTrace");

			// One converter instance is shared by the three menu toggles; each maps the window's
			// Visibility to IsChecked and back.
			var visToBoolConv = new VisibilityToBooleanConverter();

			this.BindProperty(this.GetTemplateChild("ShowSourceCode") as FrameworkElement,
				ToggleMenuFlyoutItem.IsCheckedProperty,
				new Binding()
				{
					Path = new PropertyPath("SourceCodeVisibility"),
					Mode = BindingMode.TwoWay,
					Converter = visToBoolConv,
					Source = this,
				}
			);
			this.BindProperty(this.GetTemplateChild("ShowStandardOutput") as FrameworkElement,
				ToggleMenuFlyoutItem.IsCheckedProperty,
				new Binding()
				{
					Path = new PropertyPath("StandardOutputVisibility"),
					Mode = BindingMode.TwoWay,
					Converter = visToBoolConv,
					Source = this,
				}
			);
			this.BindProperty(this.GetTemplateChild("ShowObjectGraph") as FrameworkElement,
				ToggleMenuFlyoutItem.IsCheckedProperty,
				new Binding()
				{
					Path = new PropertyPath("ObjectGraphVisibility"),
					Mode = BindingMode.TwoWay,
					Converter = visToBoolConv,
					Source = this,
				}
			);
		}

		/// <summary>
		/// Binds a property of this control, by name, to a template part, one-way unless stated; a
		/// null part is skipped.
		/// </summary>
		private void BindProperty(FrameworkElement element, DependencyProperty dp, string property, BindingMode mode = BindingMode.OneWay)
		{
			if (element == null) return;

			element.SetBinding(dp,
				new Binding()
				{
					Source = this,
					Path = new PropertyPath(property),
					Mode = mode,
				}
			);
		}

		private void BindProperty(FrameworkElement element, DependencyProperty dp, BindingBase bindingBase)
		{
			if (element == null) return;

			element.SetBinding(dp, bindingBase);
		}

		/// <summary>
		/// userInputBox is kept in a field because both the Enter key and the feed button read its
		/// text later.
		/// </summary>
		private void BindEvents()
		{
			var currentStepBox = this.GetTemplateChild("CurrentStep") as NumericTextBox;
			if (currentStepBox != null)
			{
				currentStepBox.Validated += this.OnCurrentStepValueChanged;
			}

			var feedInputButton = this.GetTemplateChild("FeedInputButton") as Button;
			if (feedInputButton != null)
			{
				feedInputButton.Click += this.OnFeedInputButtonClicked;
			}

			this.userInputBox = this.GetTemplateChild("UserInputBox") as TextBox;
			if (this.userInputBox != null)
			{
				this.userInputBox.KeyDown += this.OnUserInputBoxKeyDown;
			}
		}

		/// <summary>
		/// Pressing Enter submits the input the same way as the feed button.
		/// </summary>
		private void OnUserInputBoxKeyDown(object sender, Windows.UI.Xaml.Input.KeyRoutedEventArgs e)
		{
			if (e.Key == global::Windows.System.VirtualKey.Enter)
			{
				this.FeedUserInput(this.userInputBox.Text);
			}
		}

		private void OnFeedInputButtonClicked(object sender, RoutedEventArgs e)
		{
			if (this.userInputBox != null)
			{
				this.FeedUserInput(this.userInputBox.Text);
			}
		}

		/// <summary>
		/// Clamps typed values before assigning. With TotalSteps 10, typing 15 gives 10 and typing
		/// 0 gives 1. With no traces loaded, the first check wins and the step becomes 1;
		/// UpdateCurrentTrace then returns early because Traces is null.
		/// </summary>
		private void OnCurrentStepValueChanged(object sender, ValidatedEventArgs<int> e)
		{
			int step = e.Value;
			if (step < 1) step = 1;
			else if (step > this.TotalSteps) step = this.TotalSteps;

			this.CurrentStep = step;
		}

		/// <summary>
		/// A host narrower than 800 gets the compact layout, otherwise the normal one. It does
		/// nothing until all four parts exist, and any layout exception is swallowed.
		/// </summary>
		private void ArrangeWindows()
		{
			if (this.scriptWindow == null ||
				this.outputWindow == null ||
				this.objectWindow == null ||
				this.windowsHost == null)
				return;

			try
			{
				if (this.windowsHost.ActualWidth < 800)
				{
					this.ArrangeWindowsCompact();
				}
				else
				{
					this.ArrangeWindowsNormal();
				}
			}
			catch
			{

			}
		}

		/// <summary>
		/// Places the object graph on the right, with the text windows stacked in the left 40%
		/// column. For example, a 1000×600 host gives left 400. The object window is 560 wide and
		/// 590 high at x 400. The script window is 395 wide and 330 high. The output window starts
		/// at y 335 and is 255 high.
		/// </summary>
		private void ArrangeWindowsNormal()
		{
			bool isScriptWindowVisible = this.SourceCodeVisibility == Visibility.Visible;
			bool isOutputWindowVisible = this.StandardOutputVisibility == Visibility.Visible;
			bool isObjectWindowVisible = this.ObjectGraphVisibility == Visibility.Visible;
			bool isSomeTextWindowVisible = isScriptWindowVisible || isOutputWindowVisible;

			// Windows that are hidden are not repositioned and keep their previous geometry.
			if (isObjectWindowVisible)
			{
				if (isSomeTextWindowVisible)
				{
					double left = this.windowsHost.ActualWidth * 0.40d;

					this.objectWindow.Left = left;
					this.objectWindow.Top = 0;
					this.objectWindow.Width = this.windowsHost.ActualWidth - left - 40;
					this.objectWindow.Height = this.windowsHost.ActualHeight - 10;

					if (isScriptWindowVisible)
					{
						if (isOutputWindowVisible)
						{
							double top = this.windowsHost.ActualHeight * 0.55d;
							this.scriptWindow.Left = 0;
							this.scriptWindow.Top = 0;
							this.scriptWindow.Width = left - 5;
							this.scriptWindow.Height = top;

							this.outputWindow.Left = 0;
							this.outputWindow.Top = top + 5;
							this.outputWindow.Width = left - 5;
							this.outputWindow.Height = this.windowsHost.ActualHeight - top - 15;
						}
						else
						{
							this.scriptWindow.Left = 0;
							this.scriptWindow.Top = 0;
							this.scriptWindow.Width = left - 5;
							this.scriptWindow.Height = this.windowsHost.ActualHeight - 10;
						}
					}
					else if (isOutputWindowVisible)
					{
						this.outputWindow.Left = 0;
						this.outputWindow.Top = 0;
						this.outputWindow.Width = left - 5;
						this.outputWindow.Height = this.windowsHost.ActualHeight - 10;
					}
				}
				else
				{
					// With no text window visible, the object graph takes the whole host, minus
					// the 40 right and 10 bottom margins used throughout.
					this.objectWindow.Left = 0;
					this.objectWindow.Top = 0;
					this.objectWindow.Width = this.windowsHost.ActualWidth - 40;
					this.objectWindow.Height = this.windowsHost.ActualHeight - 10;
				}
			}
			else if (isSomeTextWindowVisible)
			{
				if (isScriptWindowVisible)
				{
					if (isOutputWindowVisible)
					{
						double top = this.windowsHost.ActualHeight * 0.55d;
						this.scriptWindow.Left = 0;
						this.scriptWindow.Top = 0;
						this.scriptWindow.Width = this.windowsHost.ActualWidth - 40;
						this.scriptWindow.Height = top;

						this.outputWindow.Left = 0;
						this.outputWindow.Top = top + 5;
						this.outputWindow.Width = this.windowsHost.ActualWidth - 40;
						this.outputWindow.Height = this.windowsHost.ActualHeight - top - 15;
					}
					else
					{
						this.scriptWindow.Left = 0;
						this.scriptWindow.Top = 0;
						this.scriptWindow.Width = this.windowsHost.ActualWidth - 40;
						this.scriptWindow.Height = this.windowsHost.ActualHeight - 10;
					}
				}
				else if (isOutputWindowVisible)
				{
					this.outputWindow.Left = 0;
					this.outputWindow.Top = 0;
					this.outputWindow.Width = this.windowsHost.ActualWidth - 40;
					this.outputWindow.Height = this.windowsHost.ActualHeight - 10;
				}
			}
		}

		/// <summary>
		/// Places the object graph along the bottom 60%, with the text windows side by side above
		/// it, split at 55% of the width. For example, a 700×500 host gives top 200. The object
		/// window starts at y 200 and is 290 high and 660 wide. The script window is 385 wide. The
		/// output window starts at x 390 and is 270 wide, and both are 195 high.
		/// </summary>
		private void ArrangeWindowsCompact()
		{
			bool isScriptWindowVisible = this.SourceCodeVisibility == Visibility.Visible;
			bool isOutputWindowVisible = this.StandardOutputVisibility == Visibility.Visible;
			bool isObjectWindowVisible = this.ObjectGraphVisibility == Visibility.Visible;
			bool isSomeTextWindowVisible = isScriptWindowVisible || isOutputWindowVisible;

			if (isObjectWindowVisible)
			{
				if (isSomeTextWindowVisible)
				{
					double top = this.windowsHost.ActualHeight * 0.40d;
					this.objectWindow.Left = 0;
					this.objectWindow.Top = top;
					this.objectWindow.Width = this.windowsHost.ActualWidth - 40;
					this.objectWindow.Height = this.windowsHost.ActualHeight - top - 10;

					if (isScriptWindowVisible)
					{
						if (isOutputWindowVisible)
						{
							double left = this.windowsHost.ActualWidth * 0.55d;
							this.scriptWindow.Left = 0;
							this.scriptWindow.Top = 0;
							this.scriptWindow.Width = left;
							this.scriptWindow.Height = top - 5;

							this.outputWindow.Left = left + 5;
							this.outputWindow.Top = 0;
							this.outputWindow.Width = this.windowsHost.ActualWidth - left - 45;
							this.outputWindow.Height = top - 5;
						}
						else
						{
							this.scriptWindow.Left = 0;
							this.scriptWindow.Top = 0;
							this.scriptWindow.Width = this.windowsHost.ActualWidth - 40;
							this.scriptWindow.Height = top - 5;
						}
					}
					else if (isOutputWindowVisible)
					{
						this.outputWindow.Left = 0;
						this.outputWindow.Top = 0;
						this.outputWindow.Width = this.windowsHost.ActualWidth - 40;
						this.outputWindow.Height = top - 5;
					}
				}
				else
				{
					this.objectWindow.Left = 0;
					this.objectWindow.Top = 0;
					this.objectWindow.Width = this.windowsHost.ActualWidth - 40;
					this.objectWindow.Height = this.windowsHost.ActualHeight - 10;
				}
			}
			else if (isSomeTextWindowVisible)
			{
				// When the object graph is hidden, the compact layout stacks the text windows
				// vertically exactly as the normal layout does.
				if (isScriptWindowVisible)
				{
					if (isOutputWindowVisible)
					{
						double top = this.windowsHost.ActualHeight * 0.55d;
						this.scriptWindow.Left = 0;
						this.scriptWindow.Top = 0;
						this.scriptWindow.Width = this.windowsHost.ActualWidth - 40;
						this.scriptWindow.Height = top;

						this.outputWindow.Left = 0;
						this.outputWindow.Top = top + 5;
						this.outputWindow.Width = this.windowsHost.ActualWidth - 40;
						this.outputWindow.Height = this.windowsHost.ActualHeight - top - 15;
					}
					else
					{
						this.scriptWindow.Left = 0;
						this.scriptWindow.Top = 0;
						this.scriptWindow.Width = this.windowsHost.ActualWidth - 40;
						this.scriptWindow.Height = this.windowsHost.ActualHeight - 10;
					}
				}
				else if (isOutputWindowVisible)
				{
					this.outputWindow.Left = 0;
					this.outputWindow.Top = 0;
					this.outputWindow.Width = this.windowsHost.ActualWidth - 40;
					this.outputWindow.Height = this.windowsHost.ActualHeight - 10;
				}
			}
		}

		#region Input Request 

		/// <summary>
		/// Puts the prompt in the input box header and the requesting line number in the popup,
		/// then shows the popup. Nothing is shown when the template has no popup host.
		/// </summary>
		private void WaitForUserInput(UserInputTrace trace)
		{
			if (this.inputPopupHost != null)
			{
				if (this.userInputBox != null)
				{
					this.userInputBox.Header = trace.Prompt;
				}

				Run inputRequestLine = this.GetTemplateChild("InputRequestLine") as Run;
				if (inputRequestLine != null)
				{
					inputRequestLine.Text = trace.LineNo.ToString();
				}

				this.inputPopupHost.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Hides the popup, then passes the raw text to InputFeeded subscribers. The text box is
		/// not cleared here.
		/// </summary>
		private void FeedUserInput(string input)
		{
			if (this.inputPopupHost != null)
			{
				this.inputPopupHost.Visibility = Visibility.Collapsed;
			}

			if (this.InputFeeded != null)
			{
				this.InputFeeded(this, input);
			}
		}

		/// <summary>
		/// Raised with this control as sender and the text the user submitted.
		/// </summary>
		public event FeedInputHandler InputFeeded;

		#endregion

		private ScrollViewer outputViewer;
		private LayoutWindow scriptWindow;
		private LayoutWindow outputWindow;
		private LayoutWindow objectWindow;
		private ScrollViewer windowsHost;
		private TextBox userInputBox;
		private FrameworkElement inputPopupHost;
		private FrameworkElement exceptionElement;

		/// <summary>
		/// Because this is async void, the caller cannot await it or observe its failures.
		/// </summary>
		private async void ShowExceptionDialog(string content, string title)
		{
			MessageDialog dialog = new MessageDialog(content, title);
			await dialog.TryShowAsync();
		}

		/// <summary>
		/// Shows the exception panel and fills in its type and message parts. The next call to
		/// UpdateCurrentTrace hides it again.
		/// </summary>
		private void ShowException(string type, string message)
		{
			if (this.exceptionElement != null)
			{
				this.exceptionElement.Visibility = Visibility.Visible;

				var etype = this.GetTemplateChild("ExceptionType") as Run;
				if (etype != null)
				{
					etype.Text = type;
				}

				var emessage = this.GetTemplateChild("ExceptionMessage") as TextBlock;
				if (emessage != null)
				{
					emessage.Text = message;
				}
			}
		}

		private void ShowException(ExceptionTrace trace)
		{
			this.ShowException(trace.ExceptionType, trace.Message);
		}

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raised when a property is changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		private void NotifyPropertyChanged(string property)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(property));
			}
		}
		#endregion

		#region RenderAsBitmap Helpers

		/// <summary>
		/// Renders one part of the presenter to a bitmap on a white background. Both renders the
		/// host's whole content. The single-window cases render the content of the first
		/// ScrollViewer found inside that window. It returns null when the part is missing, the
		/// window is hidden, or rendering throws.
		/// </summary>
		public async Task<WriteableBitmap> RenderAsBitmap(TracePresenterComponent component)
		{
			try
			{
				LayoutWindow window = null;

				switch (component)
				{
					case TracePresenterComponent.Both:
						if (this.windowsHost != null)
						{
							return await ((FrameworkElement)this.windowsHost.Content).RenderAsBitmap(Windows.UI.Colors.White);
						}
						break;

					case TracePresenterComponent.ObjectGraph:
						window = this.objectWindow;
						break;

					case TracePresenterComponent.SourceCode:
						window = this.scriptWindow;
						break;

					case TracePresenterComponent.StandardOutput:
						window = this.outputWindow;
						break;
				}

				// A collapsed window is not rendered, so null is returned for it.
				if (window != null && window.Visibility == Visibility.Visible)
				{
					ScrollViewer scrollViewer = window.GetFirstDescendant<ScrollViewer>();
					
					return await ((FrameworkElement)scrollViewer.Content).RenderAsBitmap(Windows.UI.Colors.White);
				}
			}
			catch
			{

			}

			return null;
		}
		#endregion
	}
}
