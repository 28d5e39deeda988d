using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Models;
using Ralvirix.Models.Orders;
using Ralvirix.Models.PrintCreation;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Ralvirix.Models.Editing
{
    [DataContract]
    public class OrderEditProcess : ModelBase
    {
        /// <summary>
        /// Displaying the overview screen.
        /// </summary>
        public const int STAGE_OVERVIEW = 0;

        /// <summary>
        /// Displaying the print creation screen.
        /// </summary>
        public const int STAGE_PRINT_CREATION = 1;

        /// <summary>
        /// The stage of the order this process is potentially concerned with editing.
        /// </summary>
        /// <remarks>Zero indexed.</remarks>
        private int _Stage;
        /// <summary>
        /// Only the stage and the order reference are serialized; the file, tools and command
        /// history are not.
        /// </summary>
        [DataMember(Name = "stage")]
        public int Stage
        {
            get { return _Stage; }
            set { SetProperty(ref _Stage, value); }
        }

        /// <summary>
        /// The referenced print order this process is potentially concerned.
        /// </summary>
        public OrderBase Order
        {
            get
            {
                // The order is stored through a persistent reference so a saved process records
                // the reference rather than an inline copy.
                return _OrderRef.Data;
            }

            set
            {
                _OrderRef.Data = value;
                // Raised unconditionally, even when the same order is assigned again.
                RaisePropertyChanged(nameof(Order));
            }
        }

        [DataMember(Name = "order-ref")]
        private PersistentReference<Ralvirix.Models.Orders.OrderBase>
            _OrderRef
            = new PersistentReference<OrderBase>();

        /// <summary>
        /// The input file, being previewed.
        /// </summary>
        public Ralvirix.Models.IO.File PreviewedFile
        {
            get { return _PreviewedFile; }
            set { SetProperty(ref _PreviewedFile, value); }
        }

        private Models.IO.File _PreviewedFile;

        /// <summary>
        /// Each process owns its command history, so undo and redo stay within one editing session.
        /// </summary>
        public CommandProcessor ScopeCommandProcessor { get; }
            = new CommandProcessor();

        /// <summary>
        /// The edit tool in use for this process. I.e- for the referenced print order.
        /// </summary>
        public EditToolBase EditTool
        {
            get { return _EditTool; }
            set { SetProperty(ref _EditTool, value); }
        }

        private EditToolBase _EditTool;

        /// <summary>
        /// A utility edit tool that's a placeholder, used for modal tools to switch back to.
        /// </summary>
        public EditToolBase TheToolbox
        {
            get { return _TheToolbox; }
            set { SetProperty(ref _TheToolbox, value); }
        }

        private EditToolBase _TheToolbox;

        public OrderEditProcess()
            : base()
        {
            PropertyChanged += OnThisPropertyChanged;
        }

        private void OnThisPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(EditTool))
            {
                // Tools that accept a command processor are bound to this process's history
                // whenever EditTool changes; other tools are left as they are.
                if (EditTool as IWantCommandProcessor != null)
                    (EditTool as IWantCommandProcessor).CommandProcessorToUse = ScopeCommandProcessor;
            }
        }
    }
}
