/*
 * A reader's id, name and picture URL.
 */
namespace Evvanix.Mobile.Model
{
    public class ReaderModel
    {
        public long Id { get; set; }
        public string ReaderName { get; set; }
        public string ReaderPicUrl { get; set; }
    }
}
