/*
 * Message class with no members, so only its type carries meaning.
 */
namespace CaptureAndTray.Model.Messages
{
    public class ShowApplication
    {
    }
}
