// Stand-in for Silverlight's visual states (System.Windows) and the storyboards they hold
// (System.Windows.Media.Animation): going to a state undoes what the group's previous state set and
// applies the new state's ObjectAnimationUsingKeyFrames at once, as their key frames have KeyTime 0.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace System.Windows
{
  public static class VisualStateManager
  {
    private static readonly ConditionalWeakTable<FrameworkElement, List<VisualStateGroup>> _groups = new ConditionalWeakTable<FrameworkElement, List<VisualStateGroup>>();

    internal static List<VisualStateGroup> GetVisualStateGroups(FrameworkElement element)
    {
      return _groups.GetOrCreateValue(element);
    }

    public static bool GoToState(Control control, string stateName, bool useTransitions)
    {
      // Only a UserControl's Content is searched; any other control gives false, where Silverlight
      // would use the root of its template.
      FrameworkElement root = (control as UserControl)?.Content as FrameworkElement;
      if (root == null) return false;
      foreach (VisualStateGroup group in GetVisualStateGroups(root))
      {
        VisualState state = group.States.Find(s => s.Name == stateName);
        if (state != null)
        {
          // useTransitions is ignored: no VisualTransition or animation duration applies, unlike
          // Silverlight.
          group.GoTo(state, root);
          return true;
        }
      }
      return false;
    }
  }

  public class VisualStateGroup : DependencyObject
  {
    private readonly List<VisualState> _states = new List<VisualState>();
    private readonly List<Action> _undo = new List<Action>();

    public List<VisualState> States
    {
      get { return _states; }
    }

    internal void GoTo(VisualState state, FrameworkElement root)
    {
      _undo.Reverse();
      _undo.ForEach(undo => undo());
      _undo.Clear();
      if (state.Storyboard == null) return;
      // Each child is cast to ObjectAnimationUsingKeyFrames, so a storyboard holding another
      // animation type, such as a DoubleAnimation, throws InvalidCastException here while
      // Silverlight runs it.
      foreach (ObjectAnimationUsingKeyFrames animation in state.Storyboard.Children)
      {
        object target = root.FindName(animation.TargetName);
        string path = animation.TargetProperty.Trim('(', ')');
        PropertyInfo property = target.GetType().GetProperty(path.Substring(path.LastIndexOf('.') + 1));
        object oldValue = property.GetValue(target);
        foreach (DiscreteObjectKeyFrame frame in animation.KeyFrames)
        {
          string text = frame.Value as string;
          property.SetValue(target, text == null ? frame.Value : Enum.Parse(property.PropertyType, text));
        }
        _undo.Add(() => property.SetValue(target, oldValue));
      }
    }
  }

  public class VisualState : DependencyObject
  {
    public string Name { get; set; }
    public Storyboard Storyboard { get; set; }
  }
}

namespace System.Windows.Media.Animation
{
  public class Timeline : DependencyObject
  {
    internal string TargetName;
    internal string TargetProperty;
  }

  public class Storyboard : Timeline
  {
    private readonly List<Timeline> _children = new List<Timeline>();

    public List<Timeline> Children
    {
      get { return _children; }
    }

    public static void SetTargetName(Timeline element, string name)
    {
      element.TargetName = name;
    }

    public static void SetTargetProperty(Timeline element, string path)
    {
      element.TargetProperty = path;
    }
  }

  public class ObjectAnimationUsingKeyFrames : Timeline
  {
    private readonly List<DiscreteObjectKeyFrame> _keyFrames = new List<DiscreteObjectKeyFrame>();

    public List<DiscreteObjectKeyFrame> KeyFrames
    {
      get { return _keyFrames; }
    }
  }

  public class DiscreteObjectKeyFrame : DependencyObject
  {
    public object Value { get; set; }
  }
}
