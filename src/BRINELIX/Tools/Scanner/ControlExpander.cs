/*
 * Animates a WinForms control's height between its height at construction and that height plus
 * Delta, using a WinForms timer that adds or subtracts a fixed step on each tick. Expand and
 * Collapse raise a cancelable Before event, set the direction and start the timer. TimerCallback
 * moves the height; when it reaches the target it stops the timer, snaps the height exactly and
 * raises the After event. The per-tick step is recomputed whenever Delta, Interval or TotalTime
 * changes, so each setter uses the others' current values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace BRINELIX.Tools.Scanner
{
  public class ControlExpander : DisposableObject
  {
    public ControlExpander(Control control)
      : this(control, 0)
    {
    }

    public ControlExpander(Control control, int delta)
      : this(control, delta, 100, 100)
    {

    }

    /// <summary>
    /// Order matters: the timer must exist before Interval, which reads and writes Timer.Interval,
    /// and Delta comes last so its step uses the final Interval and TotalTime.
    /// </summary>
    public ControlExpander(Control control, int delta, int interval, int totalTime)
    {
      Timer              = new Timer();
      Timer.Tick        += new EventHandler(TimerCallback);
      Interval           = interval;
      TotalTime          = totalTime;
      Delta              = delta;
      Control            = control;
      // Captured once as the collapsed baseline; later resizes of the control do not move it.
      ControlSize        = Control.Size;
      State              = ActiveState.Collapsed;
    }

    public Control      Control      { get; private set; }
    public Size ControlSize { get; private set; }
    private int changeDelta = 100;
    private int ChangeDelta
    {
      get
      {
        return changeDelta;
      }
      set
      {
        // At least one pixel a tick, so a step that truncates to zero still reaches the target.
        changeDelta = Math.Max(1, value);
      }
    }

    private int _delta = 100;
    public int Delta
    {
      get
      {
        return _delta;
      }
      set
      {
        if (_delta != value)
        {
          _delta = value;
          // Step is Delta spread over TotalTime/Interval ticks, e.g. Delta 200, TotalTime 100,
          // Interval 10 gives 10 ticks of 20 pixels; Delta 0 gives 0, which becomes 1.
          ChangeDelta = (int) (value/((float) TotalTime/(float) Interval));
        }
      }
    }

    private ActiveState State { get; set; }

    public int Interval
    {
      get
      {
        return Timer.Interval;
      }
      set
      {
        // Both values act as divisors in the step calculation, so neither may drop below 1.
        if ( (value < 1) || (TotalTime < 1) )
        {
          throw new ArgumentOutOfRangeException();
        }

        if (Timer.Interval != value)
        {
          Timer.Interval = value;
          ChangeDelta = (int) (Delta/((float) TotalTime/(float) value));
        }
      }
    }

    private int _totalTime = 100;
    public int TotalTime
    {
      get
      {
        return _totalTime;
      }
      set
      {
        if ( (value < 1) || (Interval < 1) )
        {
          throw new ArgumentOutOfRangeException();
        }

        if (_totalTime != value)
        {
          _totalTime = value;
          ChangeDelta = (int) (Delta/((float) value/(float) Interval));
        }
      }
    }
    private Timer Timer { get; set; }

    public event EventHandler AfterCollapse;
    public event EventHandler AfterExpand;

    protected virtual void OnAfterCollapse(EventArgs e)
    {
      if (AfterCollapse != null)
      {
        this.AfterCollapse(this, e);
      }
    }

    protected virtual void OnAfterExpand(EventArgs e)
    {
      if (AfterExpand != null)
      {
        this.AfterExpand(this, e);
      }
    }

    public event CancelEventHandler BeforeCollapse;
    public event CancelEventHandler BeforeExpand;

    /// <summary>
    /// Handlers set Cancel; a true result makes ExpandCollapse abort before changing state.
    /// </summary>
    protected virtual bool OnBeforeCollapse(System.ComponentModel.CancelEventArgs e)
    {
      if (BeforeCollapse != null)
      {
        this.BeforeCollapse(this, e);
      }
      return e.Cancel;
    }

    protected virtual bool OnBeforeExpand(System.ComponentModel.CancelEventArgs e)
    {
      if (BeforeExpand != null)
      {
        this.BeforeExpand(this, e);
      }
      return e.Cancel;
    }

    protected override bool DisposeObject(bool disposing)
    {
      if (disposing)
      {
        // Only explicit disposal detaches the tick handler and releases the timer.
        Timer.Tick -= new EventHandler(TimerCallback);
        Timer.Dispose();
      }
      return false;
    }

    public void Collapse()
    {
      ExpandCollapse(false);
    }

    public void Expand()
    {
      ExpandCollapse(true);
    }

    /// <summary>
    /// A repeat call in the same direction is ignored, but calling it when already Expanded or
    /// Collapsed runs one tick that snaps the height and raises the After event again.
    /// </summary>
    private void ExpandCollapse(bool expand)
    {
      if (expand)
      {
        if (State == ActiveState.Expanding)
        {
          return;
        }

        if (OnBeforeExpand(new CancelEventArgs()))
        {
          return;
        }
      }
      else
      {
        if (State == ActiveState.Collapsing)
        {
          return;
        }

        if (OnBeforeCollapse(new CancelEventArgs()))
        {
          return;
        }
      }

      if (expand)
      {
        State = ActiveState.Expanding;
      }
      else
      {
        State = ActiveState.Collapsing;
      }

      // When the direction is reversed mid-animation the timer is already running and simply
      // continues with the new state.
      if (!Timer.Enabled)
      {
        Timer.Start();
      }
    }

    private void TimerCallback(object sender, System.EventArgs e)
    {
      // Starting from the live height lets a reversal continue from wherever the animation
      // stopped.
      int height = Control.Height;

      switch (State)
      {
        case ActiveState.Collapsing:
        {
          height -= ChangeDelta;
          // E.g. baseline 50, step 20: 90 becomes 70, then 50 is not above 50, so the timer stops
          // and the height is set to 50.
          if (height > ControlSize.Height)
          {
            Control.Height = height;
          }
          else
          {
            Timer.Stop();
            Control.Height = ControlSize.Height;
            State          = ActiveState.Collapsed;
            OnAfterCollapse(EventArgs.Empty);
          }
          break;
        }

        case ActiveState.Expanding:
        {
          height += ChangeDelta;
          // Any overshoot past baseline plus Delta is clamped by the snap below.
          if (height < ControlSize.Height + Delta)
          {
            Control.Height = height;
          }
          else
          {
            Timer.Stop();
            Control.Height = ControlSize.Height + Delta;
            State          = ActiveState.Expanded;
            OnAfterExpand(EventArgs.Empty);
          }
          break;
        }

        // Collapsed and Expanded ticks change nothing.
        default:
        {
          break;
        }
      }
    }

    private enum ActiveState
    {
      Collapsing,
      Collapsed,
      Expanding,
      Expanded
    }
  }
}
