// Stand-in for XNA 3.1 (see README): no Xbox LIVE. Nobody is signed in, the Guide is never shown,
// the storage selector picks the one device at once, and the marketplace answers "trial".
using System;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool IsVisible => false;
        public static bool IsTrialMode => SimulateTrialMode;
        // Only a test may set this to false.
        public static bool SimulateTrialMode { get; set; } = true;

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            var result = new CompletedResult(state);
            callback?.Invoke(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result) => new StorageDevice();

        sealed class CompletedResult : IAsyncResult
        {
            internal CompletedResult(object state) { AsyncState = state; }

            public object AsyncState { get; }
            public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
            public bool CompletedSynchronously => true;
            public bool IsCompleted => true;
        }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public sealed class SignedInGamer : Gamer
    {
        SignedInGamer() { }
    }

    public sealed class SignedInGamerCollection
    {
        internal SignedInGamerCollection() { }

        public SignedInGamer this[PlayerIndex index] => null;
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }
}
