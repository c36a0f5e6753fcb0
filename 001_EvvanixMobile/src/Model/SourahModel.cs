/*
 * A sourah's numeric id and its name.
 */
namespace Evvanix.Mobile.Model
{
    public class SourahModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
