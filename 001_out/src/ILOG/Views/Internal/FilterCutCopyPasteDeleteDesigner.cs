/*
 * Disables the Cut, Copy, Paste and Delete shortcut-menu commands for a component while it is the
 * primary selection in the designer. When the component is sited and both the selection service
 * and the behavior service exist, the designer creates one behavior and subscribes to selection
 * changes. Each selection change pushes that behavior onto the behavior service stack if the
 * component is primary, or pops it otherwise. A flag keeps the behavior from being pushed twice.
 * Disposing pops the behavior and unsubscribes from the selection service.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;

namespace ILOG.Views.Internal {
	/// <summary>
	/// Designer class that suppresses the Cut, Copy, Paste, and Delete 
	/// options from the context menu.  Used for objects that should
	/// <B>NOT</B> have these commands enabled.
	/// </summary>
	internal class FilterCutCopyPasteDeleteDesigner : ComponentDesigner {
		#region public class FilterCutCopyPasteDeleteBehavior : Behavior

		/// <summary>
		/// Filters some commands from the context menu.
		/// </summary>
		public class FilterCutCopyPasteDeleteBehavior : Behavior {
			#region public FilterCutCopyPasteDeleteBehavior(bool callParentBehavior, BehaviorService behaviorService)

			public FilterCutCopyPasteDeleteBehavior(bool callParentBehavior, BehaviorService behaviorService)
				: base(callParentBehavior, behaviorService) {
			}
			#endregion

			#region public override MenuCommand FindCommand(CommandID commandId)

			/// <summary>
			/// Used to identify which commands are displayed on the shortcut menu. 
			/// For a designer to handle displaying commands itself, 
			/// it must override this method for each command.
			/// </summary>
			/// <param name="commandId">The command to be searched for.</param>
			/// <returns>The command to display or null if the command is not handled.</returns>
			public override System.ComponentModel.Design.MenuCommand FindCommand(CommandID commandId) {
				// A command matches only when both its ID and its Guid equal the standard
				// command's. The match returns a new disabled MenuCommand with an empty handler,
				// so the entry is shown but cannot run.
				if (commandId.ID == StandardCommands.Copy.ID && commandId.Guid == StandardCommands.Copy.Guid) {
					MenuCommand cmd = new MenuCommand(new EventHandler(handler), StandardCommands.Copy);
					cmd.Enabled = false;
					return cmd;
				}
				else if (commandId.ID == StandardCommands.Paste.ID && commandId.Guid == StandardCommands.Paste.Guid) {
					MenuCommand cmd = new MenuCommand(new EventHandler(handler), StandardCommands.Paste);
					cmd.Enabled = false;
					return cmd;
				}
				else if (commandId.ID == StandardCommands.Delete.ID && commandId.Guid == StandardCommands.Delete.Guid) {
					MenuCommand cmd = new MenuCommand(new EventHandler(handler), StandardCommands.Delete);
					cmd.Enabled = false;
					return cmd;
				}
				else if (commandId.ID == StandardCommands.Cut.ID && commandId.Guid == StandardCommands.Cut.Guid) {
					MenuCommand cmd = new MenuCommand(new EventHandler(handler), StandardCommands.Cut);
					cmd.Enabled = false;
					return cmd;
				}

				// Commands other than the four filtered ones are left to the base behavior.
				return base.FindCommand (commandId);
			}
			#endregion

			#region private void handler(object sender, EventArgs e)

			private void handler(object sender, EventArgs e) {
			}
			#endregion

		}
		#endregion

		#region Instance variables

		private FilterCutCopyPasteDeleteBehavior _behavior;
		/// <summary>
		/// True while _behavior is on the behavior stack. PushBehavior and PopBehavior check it, so
		/// repeated selection events never push or pop twice.
		/// </summary>
		private bool _behaviorPushed;
		private BehaviorService _behaviorService;
		private ISelectionService _selectionService;
		#endregion

		#region protected override void Dispose(bool disposing)

		protected override void Dispose(bool disposing) {
			if (disposing) {
				// The behavior is popped before _behaviorService is cleared, because PopBehavior
				// calls through that field.
				PopBehavior();
				if (_selectionService != null) {
					_selectionService.SelectionChanged -= new EventHandler(selectionService_SelectionChanged);
				}
				_selectionService = null;
				_behaviorService = null;
			}
		}
		#endregion

		#region public override void Initialize(IComponent component)

		public override void Initialize(IComponent component) {
			base.Initialize (component);

			// Services are looked up only for a sited component, so an unsited one never gets the
			// filtering behavior.
			if (component.Site != null) {
				_selectionService = GetService(typeof(ISelectionService)) as 
					ISelectionService;
				_behaviorService = GetService(typeof(BehaviorService)) as BehaviorService;

				if (_behaviorService != null && _selectionService != null) {
					_behavior = new FilterCutCopyPasteDeleteBehavior(true, _behaviorService);

					// Applies the current selection at once, because the handler subscribed next
					// reacts only to later changes.
					UpdateBehavior();
                    _selectionService.SelectionChanged 
                        += new EventHandler(selectionService_SelectionChanged);
				}
			}
		}
		#endregion

        #region private void PopBehavior()

        // Add / remove the behavior from the behavior stack.
        private void PopBehavior() {
            if (_behaviorPushed) {
                try {
                    _behaviorService.PopBehavior(_behavior);
                }
                finally {
                    // The flag is reset in finally, so even if the pop throws, a later selection
                    // can push again.
                    _behaviorPushed = false;
                }
            }
        }
        #endregion

        #region private void PushBehavior()

        private void PushBehavior() {
            if (!_behaviorPushed) {
                try {
                    _behaviorService.PushBehavior(_behavior);
                }
                finally {
                    // The flag is set even if the push throws, so no second push of the same
                    // behavior is tried.
                    _behaviorPushed = true;
                }
            }
        }
        #endregion

        #region private void selectionService_SelectionChanged(object sender, EventArgs e)

        // event handler
        private void selectionService_SelectionChanged(object sender, EventArgs e) {
			UpdateBehavior();
		}
		#endregion

		#region private void UpdateBehavior()

		private void UpdateBehavior() {
			if (_selectionService != null) {
				// For example, selecting another control pops the behavior, and selecting this
				// component again pushes it back. An empty selection also pops it.
				if (_selectionService.PrimarySelection != null && 
                    Component.Equals(_selectionService.PrimarySelection)) {
					PushBehavior ();
				}
				else {
					PopBehavior();
				}
			}
		}
		#endregion

    }
}
