using System;

namespace EvriRen.Modules.LanraVexNews.Events
{
    /// <summary>
    /// Event sign-up data.
    /// </summary>
    public static class EventsDataDB
    {
        private const string RsvpJob = "Event RSVP (attending / not attending / maybe)";

        public static EventSignUpViewData HasEventSignUpViewPermission(EventSignUpParameters parameters)
        {
            throw new NotImplementedException(RsvpJob);
        }

        /// <summary>The user's answer for the event occurrence: 1 attending, 0 not attending, 2 maybe, -1 none.</summary>
        public static short GetEventRegistratedUserStatus(int articleID, int? recurringID, int userID)
        {
            throw new NotImplementedException(RsvpJob);
        }
    }
}
