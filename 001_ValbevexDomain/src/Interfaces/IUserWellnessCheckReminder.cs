/*
 * Declares a wellness-check reminder as a nullable identifier paired with a nullable time.
 */
using System;

namespace Valbevex.Domain.Interfaces
{
    public interface IUserWellnessCheckReminder
    {
        Guid? ReminderId { get; set; }
        DateTime? ReminderTime { get; set; }
    }
}
