/*
 * Validation rule signature taking a target and RuleArgs, returning a bool.
 */
namespace TORTAVIA.NetView.Module.Validation
{
    public delegate bool RuleHandler(object target, RuleArgs e);
}
