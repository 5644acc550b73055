/*
 * Discards the pending edits of whichever EditContext the EditContextManager reports as active,
 * exposed as a WPF ICommand. The constructor subscribes to the manager's ActiveEditContextChanged.
 * Its handler moves the Changed subscription from the old context to the new one and stores the
 * new one, so CanExecute follows the current context. Each context switch or change notification
 * raises CanExecuteChanged on the dispatcher thread so bound controls re-query. Execute shows the
 * host's progress view, starts BeginRevert and hides the view when the asynchronous callback
 * finishes, and Dispose removes both subscriptions.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;
using uDTM.DataTypes;
using uDTM.Common;

using uFdiDtm.DeviceUI.Model;
using uFdiDtm.DeviceUI.ViewModel;

namespace DTMTTx200HART.Ui.ViewModel.Commands
{
    /// <summary>
    /// Revert the modifications
    /// </summary>
    internal class RevertCommand : ICommand, IDisposable
    {
        public event EventHandler CanExecuteChanged = null;

        #region Public Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="RevertCommand"/> class.
        /// </summary>
        public RevertCommand(Dispatcher dispatcher, EditContextManager editContextManager, ILogger log)
        {
            this.editContextManager = editContextManager;
            // editContextManager is dereferenced at once, so a null manager throws here.
            // _activeEditContext stays null, and CanExecute false, until the first
            // ActiveEditContextChanged arrives.
            this.editContextManager.ActiveEditContextChanged += new Action<EditContext, EditContext>(ActiveEditContextChanged);
            this.dispatcher = dispatcher;
            this._Log = log;
        }
        #endregion
        #region Event Handle
        /// <summary>
        /// Active edit context changed.
        /// </summary>
        /// <param name="oldContext">old context</param>
        /// <param name="newContext">new context</param>
        private void ActiveEditContextChanged(EditContext oldContext, EditContext newContext)
        {
            _Log.Info("RevertCommand (+) ActiveEditContextChanged");
            if (oldContext != null)
            {
                // Removing a freshly created delegate works because delegates compare by target
                // and method, so the handler bound to this instance is the one removed.
                oldContext.Changed -= new Action(EditContextChanged);
            }

            // subscribe to new event
            if (newContext != null)
            {
                newContext.Changed += new Action(EditContextChanged);
            }
            // A null newContext clears the stored context, which makes CanExecute return false and
            // makes Execute log an error and return.
            _activeEditContext = newContext;
            RaiseCanExecuteChanged();
            _Log.Info("RevertCommand (-) ActiveEditContextChanged");
        }

        /// <summary>
        /// Callback for edit context was changed
        /// </summary>
        private void EditContextChanged()
        {
            RaiseCanExecuteChanged();
        }

        private void RaiseCanExecuteChanged()
        {
            // The outer check skips the dispatcher round trip when nothing listens. The inner
            // check repeats it on the UI thread because listeners can unsubscribe in between.
            // Invoke is synchronous, so the caller waits until the handlers have run.
            if (CanExecuteChanged != null)
            {
                dispatcher.Invoke(new Action(() =>
                {
                    if (CanExecuteChanged != null)
                    {
                        CanExecuteChanged(this, new EventArgs());
                    }
                }));
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">object parameter</param>
        /// <returns>has valid context or not</returns>
        public bool CanExecute(object parameter)
        {
            // HasChanges is read on every query, so the enabled state follows the edits only as
            // far as CanExecuteChanged is raised when they happen.
            return _activeEditContext != null && _activeEditContext.HasChanges;
        }

        /// <summary>
        /// Execute the revert command
        /// </summary>
        /// <param name="parameter">object parameter</param>
        public void Execute(object parameter)
        {
            _Log.Info("RevertCommand (+) Execute");
            if (_activeEditContext == null)
            {
                _Log.Error("RevertCommand::Execute:not able to load editContext manager.EditContextManager is null");
                return;
            }
            // The callback closes over this local rather than the field, which a context switch or
            // Dispose can replace or null before the revert completes.
            EditContext editContext = _activeEditContext;
            // Shown before BeginRevert and hidden again either by the callback's finally or, if
            // BeginRevert throws, by the catch below.
            _activeEditContext.DeviceUiHostViewModel.IsShowProgressView = true;
            try
            {
                _activeEditContext.BeginRevert((ar) =>
                {
                    try
                    {
                        // EndRevert goes to the context the revert started on, even if another
                        // one is active by then.
                        editContext.EndRevert(ar);
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from EndRevert are logged and not rethrown, so the finally
                        // still hides the progress view and nothing escapes the callback.
                        _Log.Exception("RevertCommand::Execute:not able to load editContext manager.EditContextManager is null {ex.Message}", ex);
                    }
                    finally
                    {
                        editContext.DeviceUiHostViewModel.IsShowProgressView = false;
                    }
                }, null);
            }
            catch (Exception ex)
            {
                _Log.Error(string.Format("RevertCommand::Execute:EditContext's BeginRevert is failed \n {0}", ex.ToString()));
                _activeEditContext.DeviceUiHostViewModel.IsShowProgressView = false;
            }
            _Log.Info("RevertCommand (-) Execute");

        }
        #endregion

        #region Releasing Resource

        /// <summary>
        /// Dispose all resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Dispose all the resources / Unsubscribe the events
        /// </summary>
        /// <param name="isDisposable">true value of IDisposable</param>
        private void Dispose(bool isDisposable)
        {
            // A second Dispose finds both fields already null and does nothing.
            if (isDisposable == true)
            {
                if (editContextManager != null)
                {
                    editContextManager.ActiveEditContextChanged -= new Action<EditContext, EditContext>(ActiveEditContextChanged);
                    editContextManager = null;
                }
                if (_activeEditContext != null)
                {
                    _activeEditContext.Changed -= new Action(EditContextChanged);
                    _activeEditContext = null;
                }
            }
        }
        #endregion
        #region Private Members
        private EditContextManager editContextManager = null;
        private Dispatcher dispatcher = null;
        private EditContext _activeEditContext = null;
        private ILogger _Log = null;
        #endregion
    }
}
