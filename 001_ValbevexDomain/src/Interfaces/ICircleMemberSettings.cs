/*
 * Eight boolean switches a user sets for a circle member, each matching one CirclePermissions bit.
 * HelperExtensions packs them into an int and unpacks them again. Every Display name equals its
 * property name.
 */
using System.ComponentModel.DataAnnotations;

namespace Valbevex.Domain.Interfaces
{
    public interface ICircleMemberSettings
    {
        [Display(Name = "ShareMyHistory")]
        bool ShareMyHistory { get; set; }

        [Display(Name = "NotifyOnOverdueActivity")]
        bool NotifyOnOverdueActivity { get; set; }

        [Display(Name = "CallOnOverdueActivity")]
        bool CallOnOverdueActivity { get; set; }

        [Display(Name = "NotifyOnHelpRequest")]
        bool NotifyOnHelpRequest { get; set; }

        [Display(Name = "CallOnHelpRequest")]
        bool CallOnHelpRequest { get; set; }

        [Display(Name = "ShareGPS")]
        bool ShareGPS { get; set; }

        [Display(Name = "NotifyOnOverdueWellnessCheck")]
        bool NotifyOnOverdueWellnessCheck { get; set; }

        [Display(Name = "CallOnOverdueWellnessCheck")]
        bool CallOnOverdueWellnessCheck { get; set; }
    }
}
