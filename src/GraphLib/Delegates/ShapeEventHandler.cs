/*
 * Delegate for shape events that receive a sender and a ShapeEventArgs.
 */
using GraphLib;
using GraphLib.Shapes;
namespace GraphLib.Delegates
{
   public delegate void ShapeEventHandler(object sender,ShapeEventArgs e);
}
