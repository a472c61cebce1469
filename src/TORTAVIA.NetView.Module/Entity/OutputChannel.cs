namespace TORTAVIA.NetView.Module.Entity
{
}
