/*
 * Chooses a data template for each bound item, so circle invites and members render differently.
 */
using Valbevex.Domain;
using Xamarin.Forms;

namespace GarleRex.Templates
{
    public class CircleBaseTemplateSelector : DataTemplateSelector
    {
        public DataTemplate InviteTemplate { get; set; }
        public DataTemplate MemberTemplate { get; set; }

        /// <summary>
        /// Anything not a CircleInvite, including null, falls through to MemberTemplate.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            => item is CircleInvite ? InviteTemplate : MemberTemplate;
    }
}
