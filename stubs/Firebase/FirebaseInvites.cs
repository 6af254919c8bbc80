// Stand-in for the Firebase invites service: the invitation the app was opened with is setting FIREBASE_INVITE.
// A handler learns of it when it subscribes: InviteReceived with that id, else InviteNotReceived.
using System;

namespace Firebase.Invites
{
    public static class FirebaseInvites
    {
        static string Invite => Environment.GetEnvironmentVariable("FIREBASE_INVITE");

        public static event EventHandler<InviteReceivedEventArgs> InviteReceived
        {
            add
            {
                if (!string.IsNullOrEmpty(Invite))
                    value(null, new InviteReceivedEventArgs { InvitationId = Invite, DeepLink = new Uri(string.Empty, UriKind.Relative) });
            }
            remove { }
        }

        public static event EventHandler<EventArgs> InviteNotReceived
        {
            add
            {
                if (string.IsNullOrEmpty(Invite))
                    value(null, EventArgs.Empty);
            }
            remove { }
        }

        public static event EventHandler<InviteErrorReceivedEventArgs> ErrorReceived
        {
            add { }
            remove { }
        }
    }

    public class InviteReceivedEventArgs : EventArgs
    {
        public string InvitationId { get; internal set; }
        public Uri DeepLink { get; internal set; }
    }

    public class InviteErrorReceivedEventArgs : EventArgs
    {
        public string ErrorMessage { get; internal set; }
    }
}
