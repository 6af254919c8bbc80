/*
 * Contract for a pending result: completion flag, sign-in status, value.
 */
namespace Google
{
	internal interface FutureAPIImpl<T>
	{
		bool Pending { get; }

		GoogleSignInStatusCode Status { get; }

		T Result { get; }
	}
}
