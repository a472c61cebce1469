/*
 * Maps the control names "browse" and "control" to permission indexes 0 and 1, and any other name
 * to -1. Both the Permission property and the explicit IAuthorityControl.GetAuthorityByString
 * delegate to inherited members.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public class IODevice : EncoderChildrenDevice, IAuthorityControl, IIDName
    {
        protected override int ConvertControlStringToInt(string s)
        {
            if (s == "browse")
            {
                return 0;
            }
            else if (s == "control")
            {
                return 1;
            }
            else
            {
                return -1; 
            }
        }
        public Permission Permission
        {
            get
            {
                return GetPermission();
            }
        }
        bool IAuthorityControl.GetAuthorityByString(string controlstring)
        {
            return this.GetAuthorityByString(controlstring);
        }
    }
}
