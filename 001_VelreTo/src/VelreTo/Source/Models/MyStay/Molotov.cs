/*
 * Declares Experience, a plain display model with an id, image URL, name, description and an
 * IsLast flag.
 */
namespace VelreTo.Source.Models.MyStay
{
    public class Experience
    {
        public int Id { get; set; }
        public string ImageUrl { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsLast { get; set; }
    }
}
