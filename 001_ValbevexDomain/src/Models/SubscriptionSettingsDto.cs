/*
 * Groups two optional user subscription lists, Subscriptions and SubscriptionManagement, in one
 * response.
 */
using System.Collections.Generic;

namespace Valbevex.Domain.Models
{
    public class SubscriptionSettingsDto
    {
        public IEnumerable<UserSubscriptionDto>? Subscriptions { get; set; }
        public IEnumerable<UserSubscriptionDto>? SubscriptionManagement { get; set; }
    }
}
