/*
 * Declares the handler signature for events that carry FieldChangedEventArgs.
 */
namespace TORTAVIA.NetView.AddIn
{   
    public delegate void FieldChangedHandler(object sender, FieldChangedEventArgs e);
}
