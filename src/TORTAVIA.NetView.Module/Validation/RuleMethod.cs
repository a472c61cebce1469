/*
 * Binds a validation rule handler to a target object and its arguments so the rule can be named
 * and run later.
 */
using System;

namespace TORTAVIA.NetView.Module.Validation
{
	/// <summary>
	/// 封装验证规则方法
	/// </summary>
	internal class RuleMethod
	{
		#region 公开点

		private object _target;
		private RuleHandler _handler;
		private RuleArgs _args;

		public override string ToString()
		{
			return _ruleName;
		}
		#region 属性
		public String RuleName
		{
			get
			{
				return _ruleName;
			}
		}
		public RuleArgs RuleArgs
		{
			get
			{
				return _args;
			}
		}
		#endregion

		#region 构造函数
		private string _ruleName = string.Empty;
		public RuleMethod(object target, RuleHandler handler, string propertyName)
		{
			_target = target;
			_handler = handler;
			_args = new RuleArgs(propertyName);
			// The name joins the handler's method name and the arguments' text with "!". The
			// handler must be non-null, because its Method is read here.
			_ruleName = _handler.Method.Name + "!" + _args.ToString();
		}
		public RuleMethod(object target, RuleHandler handler, RuleArgs args)
		{
			_target = target;
			_handler = handler;
			_args = args;
			_ruleName = _handler.Method.Name + "!" + _args.ToString();
		}

		#endregion

		#region 调用规则方法
		/// <summary>
		/// Returns whatever the handler reports; the same target and argument object are passed on
		/// every call.
		/// </summary>
		public bool Invoke()
		{
			return _handler.Invoke(_target, _args);
		}
		#endregion

		#endregion
	}
}
