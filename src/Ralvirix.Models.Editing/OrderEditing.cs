/*
 * Holds the state for editing print orders: the active order, the list of edit processes, the
 * active process and the active edit tool. Switching the active process raises
 * ActiveProcessWillChange, stores the process, raises ActiveProcessChanged, adopts that process's
 * tool as ActiveEditTool and follows that process's later EditTool changes. Setting ActiveEditTool
 * writes it back into the active process and gives jaw bones to tools that want them. This round
 * trip ends when SetProperty finds the value unchanged.
 */
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Models;
using Ralvirix.Models.Jaws;
using Ralvirix.Models.Orders;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Ralvirix.Models.Editing
{
    /// <summary>
    /// Applicative model for editing print orders.
    /// </summary>
    public class OrderEditing : ModelBase
    {
        #region - actively editing an order -

        private OrderBase _ActiveOrder;
        public OrderBase ActiveOrder
        {
            get { return _ActiveOrder; }
            set { SetProperty(ref _ActiveOrder, value); }
        }

        #endregion

        #region - processes (scopes) -

        private OrderEditProcess _ActiveProcess;
        public OrderEditProcess ActiveProcess
        {
            get { return _ActiveProcess; }
            set {
                // Captured before SetProperty so that both events can report the previous process.
                var oldProcess = _ActiveProcess;
                // The WillChange event fires before the value is stored, and only when the new
                // process differs. ActiveProcessChanged fires only after SetProperty reports a
                // change.
                if (!object.Equals(oldProcess, value))
                    ActiveProcessWillChange?.Invoke(oldProcess, value);

                if (!SetProperty(ref _ActiveProcess, value))
                    return;

                ActiveProcessChanged?.Invoke(oldProcess, value);
            }
        }

        public event Action<OrderEditProcess, OrderEditProcess>
            ActiveProcessWillChange;
        public event Action<OrderEditProcess, OrderEditProcess>
            ActiveProcessChanged;

        public ObservableCollection<OrderEditProcess> Processes { get; }
            = new ObservableCollection<OrderEditProcess>();

        #endregion

        #region - selecting an editing tool -

        protected Models.PrintCreation.EditToolBase _ActiveEditTool;
        public Models.PrintCreation.EditToolBase ActiveEditTool
        {
            get { return _ActiveEditTool; }
            set
            {
                Models.PrintCreation.EditToolBase oldValue = _ActiveEditTool;

                // Setting the same tool again activates and deactivates nothing.
                if (!SetProperty(ref _ActiveEditTool, value))
                    return;

                // The old tool is told it is inactive before the new one becomes active. Either
                // tool may be null.
                oldValue?.OnBecameInactive();
                value?.OnBecameActive();
            }
        }

        #endregion

        #region - class constructor & event handlers -

        public OrderEditing()
            : base()
        {
            ActiveProcessChanged += OnActiveProcessChanged;
            PropertyChanged += OnThisPropertyChanged;
        }

        void OnThisPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ActiveEditTool))
            {
                // This raises the process's EditTool change, which reaches
                // OnActiveProcessPropertyChanged and assigns the same tool again. That second
                // assignment then stops at SetProperty.
                if (ActiveProcess != null)
                    ActiveProcess.EditTool = ActiveEditTool;

                // The tool gets the bones of the active order's EditJaw when the order is an
                // OrderConfigurable, and null otherwise.
                if (ActiveEditTool is IWantJawBones)
                {
                    (ActiveEditTool as IWantJawBones).JawBones = (ActiveOrder as OrderConfigurable)?.EditJaw.Bones;
                }
            }
        }

        void OnActiveProcessChanged(OrderEditProcess arg1, OrderEditProcess arg2)
        {
            ActiveEditTool = arg2?.EditTool;
            // ActiveEditTool is set first, so the handler registered here only follows EditTool
            // changes made after the switch.
            arg1.SubscribeItemPropertyChanged(arg2, OnActiveProcessPropertyChanged);
        }

        void OnActiveProcessPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ActiveProcess.EditTool))
            {
                ActiveEditTool = ActiveProcess?.EditTool;
            }
        }

        #endregion
    }
}
