/*
 * Declares ClickHandler, a void callback that receives one source object.
 */
namespace MessageBoxMc
{
    public delegate void ClickHandler(object source);
}
