/*
 * Defines the base result contract, which exposes a Status, and a callback that accepts any Result
 * type.
 */
namespace Com.Google.Android.Gms.Common.Api {

public interface Result {
	Com.Google.Android.Gms.Common.Api.Status getStatus();
}

public interface ResultCallback<R> where R : Com.Google.Android.Gms.Common.Api.Result {
	void onResult(R arg_Result_1);
}

}
