using Ralvirix.Environment.Models;
using System.Runtime.Serialization;

namespace Ralvirix.Models.Jaws
{
    /// <summary>
    /// The place of one tooth, named by its FDI number, e.g. "36".
    /// </summary>
    [DataContract]
    public class ToothSpot : NamedBase
    {
        [DataMember(Name = "cut-gingiva")]
        public bool CutGingiva
        {
            get => _CutGingiva;
            set => SetProperty(ref _CutGingiva, value);
        }
        private bool _CutGingiva;

        /// <summary>
        /// Changed through the jaw's AddToothSpotModifier and RemoveToothSpotModifier.
        /// </summary>
        [DataMember(Name = "modifier")]
        public ToothSpotModifierBase Modifier
        {
            get => _Modifier;
            internal set => SetProperty(ref _Modifier, value);
        }
        private ToothSpotModifierBase _Modifier;
    }
}
