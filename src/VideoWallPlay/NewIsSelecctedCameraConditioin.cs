/*
 * Condition evaluator that passes when the record navigation control's first selected item is a
 * camera whose permissions grant Query.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace VideoWallPlay
{
    class NewIsSelecctedCameraConditioin:IConditionEvaluator 
    {
        #region IConditorEvaluator

        public bool IsValid(object caller, Condition condition)
        {
            VideoWallRecordNavigationControl vc = caller as VideoWallRecordNavigationControl;
            // Only the first selected item is examined; later selections are ignored.
            return ((vc != null) && (vc.SelectedItems.Count > 0) && (vc.SelectedItems[0] is CameraDevice) && ((vc.SelectedItems[0] as CameraDevice).Permission[TORTAVIA.NetView.Module.Permission.Query]));
        }

        #endregion
    }
}
