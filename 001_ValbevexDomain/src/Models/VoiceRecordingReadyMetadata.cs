/*
 * Operation payload describing a voice recording that is ready, including where it is and how long
 * it lasts. A flag says whether to delete the recording from Twilio. OperationType always returns
 * the TYPE constant.
 */
using System;
using Valbevex.Domain.Interfaces;

namespace Valbevex.Domain.Models
{
    public class VoiceRecordingReadyMetadata : IOperationMetadata
    {
        public const string TYPE = "VoiceRecordingReady";

        public Guid UserOid { get; set; }
        public Guid? MediaId { get; set; }
        public Uri Location { get; set; }
        public int Duration { get; set; }
        public string RecordingSid { get; set; }
        public string FileName { get; set; }
        public Boolean DeleteRecordingFromTwilio { get; set; }

        public string OperationType => TYPE;
    }
}
