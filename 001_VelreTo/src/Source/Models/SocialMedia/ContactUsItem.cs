/*
 * Holds a contact entry's name, image and URL as plain strings.
 */
namespace VelreTo.Source.Models.SocialMedia
{
	public class ContactUsItem
	{
		public string ContactName { get; set; }
		public string ContactImage { get; set; }
		public string ContactURL { get; set; }
	}
}
