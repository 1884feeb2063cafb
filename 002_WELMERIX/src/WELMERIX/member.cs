/*
 * Holds one member's id, name, email, imageUrl and website, as filled by memberService from JSON.
 */
namespace WELMERIX
{
    public class member
    {
        public member()
        {
        }

        public int id { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string imageUrl { get; set; }
        public string website { get; set; }
    }
}
