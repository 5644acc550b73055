/*
 * Discards the pending edits of the EditContext the EditContextManager reports as active, as a WPF
 * command. The constructor subscribes to the manager's ActiveEditContextChanged event. On each
 * switch, the Changed subscription moves from the old context to the new one. Both switches and
 * Changed events raise CanExecuteChanged through the dispatcher, so bound controls are enabled
 * only while the active context has changes. Execute shows the progress view, starts an
 * asynchronous revert, and hides the view when the revert ends or cannot start. Dispose removes
 * both subscriptions.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;

using uDTM.Common;
using uFdiDtm.Common;
using uFdiDtm.DeviceUI.Model;

namespace DTMTTx200FamilyHART.Ui.ViewModel.Commands
{
    class RevertCommand : ICommand, IDisposable
    {
        private EditContextManager editContextManager;
        private Dispatcher dispatcher;

        /// <summary>
        /// Null before the first ActiveEditContextChanged and after Dispose. In that state
        /// CanExecute is false and Execute logs an error and returns.
        /// </summary>
        private EditContext _activeEditContext;
        private ILogger _Log;

        public event EventHandler CanExecuteChanged;
       
        /// <summary>
        /// Subscribing here makes the manager hold this command until Dispose unsubscribes.
        /// editContextManager must not be null.
        /// </summary>
        public RevertCommand(Dispatcher dispatcher, EditContextManager editContextManager, ILogger log)
        {
            this.editContextManager = editContextManager;
            this.editContextManager.ActiveEditContextChanged += ActiveEditContextChanged;

            this.dispatcher = dispatcher;
            this._Log = log;
        }

        private void ActiveEditContextChanged(EditContext oldContext, EditContext newContext)
        {
            _Log.Info("RevertCommand (+) ActiveEditContextChanged");
            if (oldContext != null)
            {
                oldContext.Changed -= EditContextChanged;
            }

            if (newContext != null)
            {
                newContext.Changed += EditContextChanged;
            }

            // Assigned before CanExecuteChanged is raised, so handlers that query CanExecute see
            // the new context.
            _activeEditContext = newContext;
            RaiseCanExecuteChanged();
            _Log.Info("RevertCommand (-) ActiveEditContextChanged");
        }

        private void EditContextChanged()
        {
            RaiseCanExecuteChanged();
        }

        private void RaiseCanExecuteChanged()
        {
            // Without subscribers, no dispatcher call is made. Invoke blocks the caller until the
            // UI thread has run the delegate, and the inner check handles handlers removed before
            // it runs.
            if (CanExecuteChanged != null)
            {
                dispatcher.Invoke(new Action(() => 
                    {
                        if(CanExecuteChanged != null)
                        {
                            CanExecuteChanged(this, new EventArgs());
                        }
                    }));
            }
        }

        public bool CanExecute(object parameter)
        {
            return _activeEditContext!=null && _activeEditContext.HasChanges;
        }

        public void Execute(object parameter)
        {
            _Log.Info("RevertCommand (+) Execute");
            if (_activeEditContext == null)
            {
                _Log.Error("RevertCommand::Execute:not able to load editContext manager.EditContextManager is null");
                return;
            }
            // The callback ends the context it started on, even if another one is active by then.
            EditContext editContext = _activeEditContext;
            // Shown before BeginRevert. Both the callback's finally block and the catch below hide
            // it again.
            _activeEditContext.DeviceUiHostViewModel.IsShowProgressView = true;
            try
            {
                _activeEditContext.BeginRevert(asyncResult =>
                {
                    try
                    {
                        // An exception from EndRevert is logged and swallowed, and the finally
                        // block still hides the progress view.
                        editContext.EndRevert(asyncResult);
                    }
                    catch (Exception ex)
                    {
                        _Log.Exception("RevertCommand::Execute:not able to load editContext manager.EditContextManager is null {ex.Message}", ex);
                    }
                    finally
                    {
                        editContext.DeviceUiHostViewModel.IsShowProgressView = false;
                    }
                }, null);
            }
            catch (Exception e)
            {
                // Handles BeginRevert throwing before the operation starts. The progress view is
                // hidden here.
                _Log.Error(string.Format("RevertCommand::Execute:EditContext's BeginRevert is failed \n {0}", e.ToString()));
                _activeEditContext.DeviceUiHostViewModel.IsShowProgressView = false;
            }
            _Log.Info("RevertCommand (-) Execute");

        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Unsubscribing first and then nulling the fields makes repeated Dispose calls harmless.
        /// </summary>
        private void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (editContextManager != null)
                {
                    editContextManager.ActiveEditContextChanged -= ActiveEditContextChanged;
                    editContextManager = null;
                }
                if (_activeEditContext != null)
                {
                    _activeEditContext.Changed -= EditContextChanged;
                    _activeEditContext = null;
                }
            }
        }
        #endregion

    }
}
