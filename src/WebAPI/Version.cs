using UnityEngine;

namespace WebAPI
{
	/// <summary>
	/// Members equal their HTTP status numbers, so an integer status code casts directly.
	/// </summary>
	public enum HttpStatus
	{
		OK = 200,	// OK, standard. Response has data.
		Created = 201,	// Created, after a POST. Response has no data, it's all in a "Location" header.
		NoContent   = 204,	// Quite OK, but no response data.
		Forbidden = 403,	// Forbidden
		Teapot = 418,
		KickedUser = 499,
	}

	public enum EIsMultiplayerAllowed
    {
		No,
		Yes,
		LoginAgain,
    }

	public enum EErrorTermination
	{
		System,
		Application,
		User,
		None,
	}
}
