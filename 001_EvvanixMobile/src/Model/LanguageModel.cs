/*
 * A language entry for display; LangEnum ties it to an Enums.Language value.
 */
namespace Evvanix.Mobile.Model
{
    public class LanguageModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string Image { get; set; }
        public Enums.Enums.Language LangEnum { get; set; }
    }
}
