namespace ILOG.Views.Gantt.Data
{
  // System
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  
  /// <summary>
  /// An undo/redo manager for gantt chart model.
  /// </summary>
  [
  Description("Handles Gantt model events to provide undo/redo."),
  DefaultProperty("GanttModel"),
  DefaultEvent("UndoRedoChanged")
  ]
  public class GanttModelUndoManager : MarshalByValueComponent
  {
    #region Private state

    // Undo managers registered for each model
    private static Dictionary<IGanttModel, List<GanttModelUndoManager>> _UndoManagers =
      new Dictionary<IGanttModel, List<GanttModelUndoManager>>();

    // Gantt model
    private IGanttModel _model;
    // Undo/redo stacks
    private LinkedList<object> _undo = new LinkedList<object>();
    private LinkedList<object> _redo = new LinkedList<object>();

    // Undo stack limit (only enforced in non-macro mode)
    private int _limit = Int32.MaxValue / 2;
    // Macro flag
    private int _inMacro = 0;

    // Flags to ignore undo/redo commands
    private bool _stopRecording = false;

    // State
    private UndoManagerState _state = UndoManagerState.Record;

    // Macro command
    private object _macroCommand = null;

    // Macro delimiter markers
    private static object _BeginMacro = new object();
    private static object _EndMacro = new object();

    #endregion

    #region Initialization

    #region Constructors

    /// <summary>
    /// Builds a new undo manager.
    /// </summary>
    public GanttModelUndoManager() : this(null)
    {
    }

    // Builds a new undo manager for a model.
    /// <summary>
    /// Constructs a GanttModelUndoManager managing the specified model.
    /// </summary>
    /// <param name="model">Gantt model to be managed.</param>
    public GanttModelUndoManager(IGanttModel model)
    {
      GanttModel = model;
    }

    #endregion

    #region Dispose pattern (System.IDispose implementation)

    /// <summary>
    /// Disposes of the undo manager.
    /// </summary>
    /// <param name="disposing"><em>true</em> if this method is called by
    /// <see cref="M:System.IDisposable.Dispose"/>, <em>false</em> if it is
    /// called by the finalizer.</param>
    protected override void Dispose(bool disposing)
    {
      // Get rid of (managed) references if the instance is being disposed
      if (disposing && _model != null)
      {
        UnRegisterUndoManager(this);
        Disconnect(_model);
        _model = null;
      }
      // Call base class
      base.Dispose(disposing);
    }

    #endregion

    #region Static methods

    private static void RegisterUndoManager(GanttModelUndoManager undoManager)
    {
      List<GanttModelUndoManager> undoManagers;
      if (!_UndoManagers.TryGetValue(undoManager.GanttModel, out undoManagers))
      {
        undoManagers = new List<GanttModelUndoManager>();
        _UndoManagers[undoManager.GanttModel] = undoManagers;
      }
      undoManagers.Add(undoManager);
    }

    private static void UnRegisterUndoManager(GanttModelUndoManager undoManager)
    {
      List<GanttModelUndoManager> undoManagers;
      if (!_UndoManagers.TryGetValue(undoManager.GanttModel, out undoManagers))
        throw new InvalidOperationException("Can unregister undo manager : Not registered");

      undoManagers.Remove(undoManager);

      if (undoManagers.Count == 0)
        _UndoManagers.Remove(undoManager.GanttModel);
    }

    internal static void BeginMacro(IGanttModel model)
    {
      // Forward to appropriate undo-managers
      List<GanttModelUndoManager> undoManagers;
      if (_UndoManagers.TryGetValue(model, out undoManagers))
      {
        foreach (GanttModelUndoManager undoManager in undoManagers)
          undoManager.BeginMacro();
      }
    }

    internal static void EndMacro(IGanttModel model)
    {
      // Forward to appropriate undo-managers
      List<GanttModelUndoManager> undoManagers;
      if (_UndoManagers.TryGetValue(model, out undoManagers))
      {
        foreach (GanttModelUndoManager undoManager in undoManagers)
        {
          if (undoManager.IsInMacro)
            undoManager.EndMacro();
        }
      }
    }

    internal static void Reset(IGanttModel model)
    {
      // Forward to appropriate undo-managers
      List<GanttModelUndoManager> undoManagers;
      if (_UndoManagers.TryGetValue(model, out undoManagers))
      {
        foreach (GanttModelUndoManager undoManager in undoManagers)
          undoManager.Reset();
      }
    }

    internal static void RollbackMacro(IGanttModel model)
    {
      // Forward to appropriate undo-managers
      List<GanttModelUndoManager> undoManagers;
      if (_UndoManagers.TryGetValue(model, out undoManagers))
      {
        foreach (GanttModelUndoManager undoManager in undoManagers)
        {
          if (undoManager.IsInMacro)
            undoManager.RollbackMacro();
        }
      }
    }

    #endregion

    #region Connecting/Disconnecting from the Gantt model

    private void Connect(IGanttModel model)
    {
      if (model is IComponent)
        ((IComponent)model).Disposed += DetachGanttModel;
      model.ActivitiesChanged += ActivitiesChanged;
      model.ResourcesChanged += ResourcesChanged;
      model.ConstraintsChanged += ConstraintsChanged;
      model.ReservationsChanged += ReservationsChanged;
    }

    private void Disconnect(IGanttModel model)
    {
      if (model is IComponent)
        ((IComponent)model).Disposed -= DetachGanttModel;
      model.ActivitiesChanged -= ActivitiesChanged;
      model.ResourcesChanged -= ResourcesChanged;
      model.ConstraintsChanged -= ConstraintsChanged;
      model.ReservationsChanged -= ReservationsChanged;
    }

    private void DetachGanttModel(object sender, EventArgs e)
    {
      GanttModel = null;
    }

    #endregion

    #region Events from the Gantt model

    private void ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
    {
      OnGanttModelChanged(e);
    }

    private void ResourcesChanged(object sender, ResourcesChangeEventArgs e)
    {
      OnGanttModelChanged(e);
    }

    private void ConstraintsChanged(object sender, ConstraintsChangeEventArgs e)
    {
      OnGanttModelChanged(e);
    }

    private void ReservationsChanged(object sender, ReservationsChangeEventArgs e)
    {
      OnGanttModelChanged(e);
    }

    /// <summary>
    /// Called by event listeners when the Gantt model is modified.
    /// </summary>
    /// <param name="command">Command generated by the change (change event arguments).</param>
    /// <remarks>
    /// You should not override this method, unless you want to completely modify the
    /// algorithm used to record commands. To change what command objects actually mean, override the
    /// following methods instead:
    /// <list type="bullet">
    /// <item><description><see cref="M:MustIgnoreCommand"/></description></item>
    /// <item><description><see cref="M:IsUndoable"/></description></item>
    /// <item><description><see cref="M:UndoCommand"/></description></item>
    /// </list>
    /// </remarks>
    protected virtual void OnGanttModelChanged(object command)
    {
      // Ignore command ?
      if (_stopRecording || MustIgnoreCommand(command))
        return;

      switch (_state)
      {
      case UndoManagerState.Undo:
        PushRedoCommand(command);
        OnUndoRedoChanged(EventArgs.Empty);
        break;
      case UndoManagerState.Redo:
        PushUndoCommand(command);
        if (!IsInMacro)
          TrimToLimit();
        OnUndoRedoChanged(EventArgs.Empty);
        break;
      case UndoManagerState.Rollback:
        // Rollbacked command being unwound : do nothing
        break;
      default:
        if (!IsUndoable(command))
        {
          // Non-undoable command : no choice, must reset the undo/redo stack
          Reset();
          if (_inMacro != 0)
            // Ignore subsequent commands : we will become out of sync at rollback
            _stopRecording = true;
          break;
        }
        if (ShouldStartMacro(command))
        {
          _macroCommand = command;
          BeginMacro();
        }
        ResetRedoCommands();
        PushUndoCommand(command);
        if (IsInMacro)
        {
          if (ShouldStopMacro(command))
          {
            EndMacro();
            _macroCommand = null;
            return;
          }
        }
        else
          TrimToLimit();
        OnUndoRedoChanged(EventArgs.Empty);
        break;
      }
    }

    #endregion

    #region Maintaining the undo stack

    private bool UndoLimitReached
    {
      get { return _undo.Count > _limit; }
    }

    private void RemoveUndoHead()
    {
      if (_undo.Count > 0)
      {
        object command = _undo.First.Value;
        _undo.Remove(_undo.First);

        if (command == _BeginMacro)
        {
          // Remove whole macro from undo stack
          while (_undo.Count > 0 && command != _EndMacro)
          {
            command = _undo.First.Value;
            _undo.Remove(_undo.First);
          }
        }
      }
    }

    private void TrimToLimit()
    {
      while (UndoLimitReached)
        RemoveUndoHead();
    }

    private void ResetUndoCommands()
    {
      _undo.Clear();
    }

    private void ResetRedoCommands()
    {
      _redo.Clear();
    }

    private object PeekUndoCommand()
    {
      if (_undo.Count > 0)
        return _undo.Last.Value;
      return null;
    }

    private object PeekRedoCommand()
    {
      if (_redo.Count > 0)
        return _redo.Last.Value;
      return null;
    }

    private object PopUndoCommand()
    {
      object command = PeekUndoCommand();
      if (command != null)
        _undo.Remove(_undo.Last);
      return command;
    }

    private object PopRedoCommand()
    {
      object command = PeekRedoCommand();
      if (command != null)
        _redo.Remove(_redo.Last);
      return command;
    }

    private void PushUndoCommand(object command, bool compress)
    {
      object previousCommand = PeekUndoCommand();
      object compressedCommand = null;

      if (compress && CompressUndoCommands(previousCommand, command, out compressedCommand))
      {
        PopUndoCommand();
        command = compressedCommand;
      }

      if (command != null)
        _undo.AddLast(command);
    }

    private void PushUndoCommand(object command)
    {
      PushUndoCommand(command, IsInMacro);
    }

    private void PushRedoCommand(object command)
    {
      _redo.AddLast(command);
    }

    #endregion

    #region Manipulating data

    private void SetPropertyValue(object instance, string property, object value)
    {
      PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(instance);
      PropertyDescriptor pd = pdc[property];
      // SetValue would throw InvalidOperationException if property is read only --- ignore
      // in that case
      if (!pd.IsReadOnly)
        pd.SetValue(instance, value);
    }

    #endregion

    #region Macro-recording feature

    private bool ShouldStartMacro(object command)
    {
      if (command is ActivitiesChangeEventArgs)
        return ShouldStartMacro(command as ActivitiesChangeEventArgs);
      else if (command is ResourcesChangeEventArgs)
        return ShouldStartMacro(command as ResourcesChangeEventArgs);
      else if (command is ConstraintsChangeEventArgs)
        return ShouldStartMacro(command as ConstraintsChangeEventArgs);
      else if (command is ReservationsChangeEventArgs)
        return ShouldStartMacro(command as ReservationsChangeEventArgs);
      else
        throw new ArgumentException("Unknown command !");
    }

    private bool ShouldStartMacro(ActivitiesChangeEventArgs e)
    {
      return (e.Action == ActivitiesAction.PropertyChange &&
        e.Property == "Adjusting" && (bool)e.Value);
    }

    private bool ShouldStartMacro(ResourcesChangeEventArgs e)
    {
      return false;
    }

    private bool ShouldStartMacro(ConstraintsChangeEventArgs e)
    {
      return false;
    }

    private bool ShouldStartMacro(ReservationsChangeEventArgs e)
    {
      return false;
    }

    private bool ShouldStopMacro(object command)
    {
      if (command is ActivitiesChangeEventArgs)
        return ShouldStopMacro(command as ActivitiesChangeEventArgs);
      else if (command is ResourcesChangeEventArgs)
        return ShouldStopMacro(command as ResourcesChangeEventArgs);
      else if (command is ConstraintsChangeEventArgs)
        return ShouldStopMacro(command as ConstraintsChangeEventArgs);
      else if (command is ReservationsChangeEventArgs)
        return ShouldStopMacro(command as ReservationsChangeEventArgs);
      else
        throw new ArgumentException("Unknown command !");
    }

    private bool ShouldStopMacro(ActivitiesChangeEventArgs e)
    {
      if (_macroCommand is ActivitiesChangeEventArgs)
      {
        // Activity removed ?
        if (!((ActivitiesChangeEventArgs)_macroCommand).Activity.IsInModel)
          return true;
      }
      return (e.Action == ActivitiesAction.PropertyChange &&
        e.Property == "Adjusting" && !((bool)e.Value));
    }

    private bool ShouldStopMacro(ResourcesChangeEventArgs e)
    {
      return false;
    }

    private bool ShouldStopMacro(ConstraintsChangeEventArgs e)
    {
      return false;
    }

    private bool ShouldStopMacro(ReservationsChangeEventArgs e)
    {
      return false;
    }

    #endregion

    #region Compressing commands

    /// <summary>
    /// Attempts to compress two consecutive undo commands by merging them into one (avoids the
    /// Undo stack from growing too fast).
    /// </summary>
    /// <param name="command1">First command.</param>
    /// <param name="command2">Second command (the most recent).</param>
    /// <param name="command">If the commands could be merged, the merged command; otherwise,
    /// undefined.</param>
    /// <returns><em>true</em> if the undo commands could be compressed; otherwise, <em>false</em>.</returns>
    private bool CompressUndoCommands(object command1, object command2, out object command)
    {
      if (command1 == null || command2 == null || command1.GetType() != command2.GetType())
      {
        command = null;
        return false;
      }
      else
      {
        if (command1 is ActivitiesChangeEventArgs)
        {
          ActivitiesChangeEventArgs merged;
          if (CompressUndoCommands(command1 as ActivitiesChangeEventArgs,
            command2 as ActivitiesChangeEventArgs, out merged))
          {
            command = merged;
            return true;
          }
        }
        else if (command1 is ResourcesChangeEventArgs)
        {
          ResourcesChangeEventArgs merged;
          if (CompressUndoCommands(command1 as ResourcesChangeEventArgs,
            command2 as ResourcesChangeEventArgs, out merged))
          {
            command = merged;
            return true;
          }
        }
        else if (command1 is ConstraintsChangeEventArgs)
        {
          ConstraintsChangeEventArgs merged;
          if (CompressUndoCommands(command1 as ConstraintsChangeEventArgs,
            command1 as ConstraintsChangeEventArgs, out merged))
          {
            command = merged;
            return true;
          }
        }
        else
        {
          ReservationsChangeEventArgs merged;
          if (command1 is ReservationsChangeEventArgs)
          {
            if (CompressUndoCommands(command1 as ReservationsChangeEventArgs,
              command2 as ReservationsChangeEventArgs, out merged))
            {
              command = merged;
              return true;
            }
          }
        }
      }
      command = null;
      return false;
    }

    private bool CompressUndoCommands(ActivitiesChangeEventArgs command1,
      ActivitiesChangeEventArgs command2, out ActivitiesChangeEventArgs command)
    {
      if (command1.Activity == command2.Activity && command1.Action == command2.Action &&
        command1.Action == ActivitiesAction.PropertyChange && command1.Property == command2.Property)
      {
        bool sameNewValues = (command1.Value == null && command2.OldValue == null) ||
          (command1.Value != null && command1.Value.Equals(command2.OldValue));
        bool sameOldValues = (command1.OldValue == null && command2.Value == null) ||
          (command1.OldValue != null && command1.OldValue.Equals(command2.Value));
        if (sameNewValues && sameOldValues)
          command = null;
        else
          command = new ActivitiesChangeEventArgs(
            command1.Activity, command1.Property, command2.Value, command1.OldValue);
        return true;
      }
      command = null;
      return false;
    }

    private bool CompressUndoCommands(ResourcesChangeEventArgs command1,
      ResourcesChangeEventArgs command2, out ResourcesChangeEventArgs command)
    {
      command = null;
      return false;
    }

    private bool CompressUndoCommands(ConstraintsChangeEventArgs command1,
      ConstraintsChangeEventArgs command2, out ConstraintsChangeEventArgs command)
    {
      command = null;
      return false;
    }

    private bool CompressUndoCommands(ReservationsChangeEventArgs command1,
      ReservationsChangeEventArgs command2, out ReservationsChangeEventArgs command)
    {
      command = null;
      return false;
    }

    #endregion

    #region Overridable hooks

    /// <summary>
    /// Specifies whether the undo manager must ignore a command.
    /// </summary>
    /// <param name="command">Command to inspect.</param>
    /// <returns><em>true</em> if the undo manager must ignore a command; otherwise, <em>false</em>.</returns>
    /// <remarks>Commands which must be ignored cause the undo manager to disregard any state it is in
    /// (including undo status of command) and remain in the current state.
    /// <para>
    /// Default implementation ignores synthetic change events only.
    /// </para>
    /// </remarks>
    protected virtual bool MustIgnoreCommand(object command)
    {
      if (command is ActivitiesChangeEventArgs)
        return MustIgnoreCommand(command as ActivitiesChangeEventArgs);
      else if (command is ResourcesChangeEventArgs)
        return MustIgnoreCommand(command as ResourcesChangeEventArgs);
      else if (command is ConstraintsChangeEventArgs)
        return MustIgnoreCommand(command as ConstraintsChangeEventArgs);
      else if (command is ReservationsChangeEventArgs)
        return MustIgnoreCommand(command as ReservationsChangeEventArgs);
      else
        throw new ArgumentException("Unknown command !");
    }

    private bool MustIgnoreCommand(ActivitiesChangeEventArgs e)
    {
      return e.Synthetic;
    }

    private bool MustIgnoreCommand(ResourcesChangeEventArgs e)
    {
      return e.Synthetic;
    }

    private bool MustIgnoreCommand(ConstraintsChangeEventArgs e)
    {
      return e.Synthetic;
    }

    private bool MustIgnoreCommand(ReservationsChangeEventArgs e)
    {
      return e.Synthetic;
    }

    /// <summary>
    /// Tells whether a command is undoable.
    /// </summary>
    /// <param name="command">Command to test for undo-ability.</param>
    /// <returns><em>true</em> if the command is undoable; otherwise, <em>false</em>.</returns>
    /// <remarks>
    /// Default implementation returns <em>false</em> for reset actions only.
    /// </remarks>
    protected virtual bool IsUndoable(object command)
    {
      if (command is ActivitiesChangeEventArgs)
        return IsUndoable(command as ActivitiesChangeEventArgs);
      else if (command is ResourcesChangeEventArgs)
        return IsUndoable(command as ResourcesChangeEventArgs);
      else if (command is ConstraintsChangeEventArgs)
        return IsUndoable(command as ConstraintsChangeEventArgs);
      else if (command is ReservationsChangeEventArgs)
        return IsUndoable(command as ReservationsChangeEventArgs);
      else
        throw new ArgumentException("Unknown command !");
    }

    private bool IsUndoable(ActivitiesChangeEventArgs e)
    {
      return (e.Action != ActivitiesAction.Reset);
    }

    private bool IsUndoable(ResourcesChangeEventArgs e)
    {
      return (e.Action != ResourcesAction.Reset);
    }

    private bool IsUndoable(ConstraintsChangeEventArgs e)
    {
      return (e.Action != ConstraintsAction.Reset);
    }

    private bool IsUndoable(ReservationsChangeEventArgs e)
    {
      return (e.Action != ReservationsAction.Reset);
    }

    /// <summary>
    /// Method called to undo a command.
    /// </summary>
    /// <param name="command">Command to undo.</param>
    /// <remarks>
    /// Default implementation generically handles command exposed as .NET custom events.
    /// </remarks>
    protected virtual void UndoCommand(object command)
    {
      if (command is ActivitiesChangeEventArgs)
        UndoActivitiesCommand(command as ActivitiesChangeEventArgs);
      else if (command is ResourcesChangeEventArgs)
        UndoResourcesCommand(command as ResourcesChangeEventArgs);
      else if (command is ConstraintsChangeEventArgs)
        UndoConstraintsCommand(command as ConstraintsChangeEventArgs);
      else if (command is ReservationsChangeEventArgs)
        UndoReservationsCommand(command as ReservationsChangeEventArgs);
      else
        throw new ArgumentException("Unknown command !");
    }

    private void UndoActivitiesCommand(ActivitiesChangeEventArgs e)
    {
      switch (e.Action)
      {
      case ActivitiesAction.PropertyChange:
        SetPropertyValue(e.Activity, e.Property, e.OldValue);
        break;
      case ActivitiesAction.Add:
        IActivityCollection addedTo = (e.Activity == null) ? GanttModel.Activities : e.Activity.ChildActivities;
        addedTo.RemoveRange(e.Index, e.Children.Length);
        break;
      case ActivitiesAction.Delete:
        IActivityCollection deletedFrom = (e.Activity == null) ? GanttModel.Activities : e.Activity.ChildActivities;
        deletedFrom.InsertRange(e.Index, e.Children);
        break;
      case ActivitiesAction.Move:
        GanttModel.MoveActivity(e.Activity, e.OldParent, e.OldIndex);
        break;
      }
    }

    private void UndoResourcesCommand(ResourcesChangeEventArgs e)
    {
      switch (e.Action)
      {
      case ResourcesAction.PropertyChange:
        SetPropertyValue(e.Resource, e.Property, e.OldValue);
        break;
      case ResourcesAction.Add:
        IResourceCollection addedTo = (e.Resource == null) ? GanttModel.Resources : e.Resource.ChildResources;
        addedTo.RemoveRange(e.Index, e.Children.Length);
        break;
      case ResourcesAction.Delete:
        IResourceCollection deletedFrom = (e.Resource == null) ? GanttModel.Resources : e.Resource.ChildResources;
        deletedFrom.InsertRange(e.Index, e.Children);
        break;
      case ResourcesAction.Move:
        GanttModel.MoveResource(e.Resource, e.OldParent, e.OldIndex);
        break;
      }
    }

    private void UndoConstraintsCommand(ConstraintsChangeEventArgs e)
    {
      switch (e.Action)
      {
      case ConstraintsAction.PropertyChange:
        SetPropertyValue(e.Constraint, e.Property, e.OldValue);
        break;
      case ConstraintsAction.Add:
        GanttModel.Constraints.RemoveRange(e.Constraints);
        break;
      case ConstraintsAction.Delete:
        GanttModel.Constraints.AddRange(e.Constraints);
        break;
      }
    }

    private void UndoReservationsCommand(ReservationsChangeEventArgs e)
    {
      switch (e.Action)
      {
      case ReservationsAction.PropertyChange:
        SetPropertyValue(e.Reservation, e.Property, e.OldValue);
        break;
      case ReservationsAction.Add:
        GanttModel.Reservations.RemoveRange(e.Reservations);
        break;
      case ReservationsAction.Delete:
        GanttModel.Reservations.AddRange(e.Reservations);
        break;
      }
    }

    #endregion

    #endregion

    #region Public methods

    #region Undo/redo

    /// <summary>
    /// Occurs when commands have been added or removed from the undo/redo manager.
    /// </summary>
    [Category("Data"), Description("Occurs when commands have been added or removed from the undo/redo manager.")]
    public event EventHandler UndoRedoChanged;

    /// <summary>
    /// Called when undo or redo commands have changed.
    /// </summary>
    /// <param name="e">Arguments associated with the event (always empty).</param>
    protected virtual void OnUndoRedoChanged(EventArgs e)
    {
      if (UndoRedoChanged != null)
        UndoRedoChanged(this, e);
    }

    #endregion

    #endregion

    #region Gettable/settable properties

    #region Undo/redo

    internal int Limit
    {
      get { return _limit; }
      set
      {
        _limit = value;
        if (_undo.Count > _limit)
          TrimToLimit();
      }
    }

    #endregion

    #region Status

    /// <summary>
    /// Checks whether an undo is possible.
    /// </summary>
    /// <returns><em>true</em> if an undo is possible; otherwise, <em>false</em>.</returns>
    /// <seealso cref="CanRedo"/>
    [Browsable(false)]
    public bool CanUndo
    {
      get { return (_undo.Count > 0); }
    }

    /// <summary>
    /// Checks whether a redo is possible.
    /// </summary>
    /// <returns><em>true</em> if a redo is possible; otherwise, <em>false</em>.</returns>
    /// <seealso cref="CanUndo"/>
    [Browsable(false)]
    public bool CanRedo
    {
      get { return (_redo.Count > 0); }
    }

    #endregion

    #region Data model

    /// <summary>
    /// Gets or sets the Gantt chart to decorate.
    /// </summary>
    /// <returns>Gantt model decorated by the undo manager.</returns>
    [DefaultValue(null), Category("Data"),
    Description("The Gantt data model to listen to.")]
    public IGanttModel GanttModel
    {
      get { return _model; }
      set
      {
        if (_model != value)
        {
          ResetUndoCommands();
          ResetRedoCommands();
          if (_model != null)
          {
            UnRegisterUndoManager(this);
            Disconnect(_model);
          }
          _model = value;
          if (_model != null)
          {
            Connect(_model);
            RegisterUndoManager(this);
          }
          OnUndoRedoChanged(EventArgs.Empty);
        }
      }
    }

    #endregion

    #region Macro facility

    /// <summary>
    /// Tells whether the undo manager is in "macro-mode".
    /// </summary>
    /// <returns><em>true</em> if the undo manager is in macro mode; otherwise, <em>false</em>.</returns>
    /// <remarks>
    /// See also the <see cref="M:BeginMacro"/> and <see cref="M:EndMacro"/> methods.
    /// </remarks>
    [Browsable(false)]
    public bool IsInMacro
    {
      get { return (_inMacro != 0); }
    }

    /// <summary>
    /// Begins a macro.
    /// </summary>
    /// <remarks>
    /// Nested macros are supported --- they are collapsed upon macro termination into one macro.
    /// </remarks>
    public void BeginMacro()
    {
      if (_inMacro == 0)
        PushUndoCommand(_BeginMacro);
      _inMacro++;
    }

    /// <summary>
    /// Ends a macro.
    /// </summary>
    /// <exception cref="InvalidOperationException">If the undo manager is not in macro-mode.</exception>
    public void EndMacro()
    {
      if (!IsInMacro)
        throw new InvalidOperationException("Undo manager not in macro mode !");
      _inMacro--;
      if (_inMacro == 0)
      {
        _macroCommand = null;
        _stopRecording = false;
        // If empty command then remove
        if (PeekUndoCommand() == _BeginMacro)
          PopUndoCommand();
        else
          PushUndoCommand(_EndMacro);
        // Enforce undo stack limit
        TrimToLimit();
        OnUndoRedoChanged(EventArgs.Empty);
      }
    }

    #endregion

    #region Undo/redo

    /// <summary>
    /// Undoes the last modification.
    /// </summary>
    /// <exception cref="InvalidOperationException">If called in macro mode.</exception>
    /// <seealso cref="CanUndo"/>
    /// <seealso cref="Redo"/>
    public void Undo()
    {
      if (IsInMacro)
        throw new InvalidOperationException("Cannot undo : Undo manager is in macro mode !");
      object command = PopUndoCommand();
      if (command == null)
        return;
      UndoManagerState oldState = _state;
      _state = UndoManagerState.Undo;
      if (command == _EndMacro)
      {
        PushRedoCommand(command);
        // Replay macro
        command = PopUndoCommand();
        while (command != _BeginMacro)
        {
          UndoCommand(command);
          command = PopUndoCommand();
        }
        PushRedoCommand(command);
      }
      else
        UndoCommand(command);
      _state = oldState;
      OnUndoRedoChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Re-does the effect of the last undo.
    /// </summary>
    /// <exception cref="InvalidOperationException">If called in macro mode.</exception>
    /// <seealso cref="CanRedo"/>
    /// <seealso cref="Undo"/>
    public void Redo()
    {
      if (IsInMacro)
        throw new InvalidOperationException("Cannot redo : Undo manager is in macro mode !");
      object command = PopRedoCommand();
      if (command == null)
        return;
      UndoManagerState oldState = _state;
      _state = UndoManagerState.Redo;
      if (command == _BeginMacro)
      {
        PushUndoCommand(command);
        // Replay macro
        command = PopRedoCommand();
        while (command != _EndMacro)
        {
          UndoCommand(command);
          command = PopRedoCommand();
        }
        PushUndoCommand(command);
      }
      else
        UndoCommand(command);
      _state = oldState;
      OnUndoRedoChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Resets the undo history.
    /// </summary>
    public void Reset()
    {
      ResetUndoCommands();
      ResetRedoCommands();
      _inMacro = 0;
      _stopRecording = false;
      _state = UndoManagerState.Record;
      _macroCommand = null;
      OnUndoRedoChanged(EventArgs.Empty);
    }

    #endregion

    #region Macro

    /// <summary>
    /// Rolls back a macro that has not terminated yet.
    /// </summary>
    /// <exception cref="InvalidOperationException">If the undo manager is not in macro-mode.</exception>        
    /// <seealso cref="M:BeginMacro"/>
    /// <seealso cref="M:EndMacro"/>
    public void RollbackMacro()
    {
      if (!IsInMacro)
        throw new InvalidOperationException("Cannot roll back macro : Undo manager is not in macro mode !");
      UndoManagerState oldState = _state;
      _state = UndoManagerState.Rollback;
      // Alter model
      object command = PopUndoCommand();
      while (command != _BeginMacro)
      {
        UndoCommand(command);
        command = PopUndoCommand();
      }
      _inMacro = 0;
      _macroCommand = null;
      _state = oldState;
      OnUndoRedoChanged(EventArgs.Empty);
    }

    #endregion

    #endregion

    /// <summary>
    /// State of the specialized model event processor.
    /// </summary>
    private enum UndoManagerState
    {
      /// <summary>
      /// Processor is in passive mode.
      /// </summary>
      Record = 0,
      /// <summary>
      /// Processor is in Undo mode.
      /// </summary>
      Undo = 1,
      /// <summary>
      /// Processor is in Redo mode.
      /// </summary>
      Redo = 2,
      /// <summary>
      /// Processor is rolling back a macro.
      /// </summary>
      Rollback = 3
    }
  }
}
