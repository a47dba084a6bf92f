/*
 * Holds the text and image type of a popup message; each setter raises a change notification only
 * when the value actually differs.
 */
using ReactiveUI;

namespace IAStorUI.Model
{
    public class PopupWindowViewModel : ReactiveObject
    {
        private MessageImageType image = MessageImageType.None;
        private string message = string.Empty;

        public MessageImageType Image
        {
            get => image;
            set => this.RaiseAndSetIfChanged(ref image, value);
        }

        public string Message
        {
            get => message;
            set => this.RaiseAndSetIfChanged(ref message, value);
        }
    }
}
