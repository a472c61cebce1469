namespace TORTAVIA.NetView.Module.Validation
{
    /// <summary>
    /// 传给校验规则的参数：要校验的属性名，以及规则不成立时由规则填写的说明。
    /// </summary>
    public class RuleArgs
    {
        private string _propertyName;
        private string _description;

        public RuleArgs(string propertyName)
        {
            _propertyName = propertyName;
        }

        /// <summary>
        /// 要校验的属性名
        /// </summary>
        public string PropertyName
        {
            get { return _propertyName; }
        }

        /// <summary>
        /// 规则不成立时的说明
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// 属性名，用作规则名的一部分
        /// </summary>
        public override string ToString()
        {
            return _propertyName;
        }
    }
}
