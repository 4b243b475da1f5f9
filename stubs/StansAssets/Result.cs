// Stand-in for Stan's Assets' SA.Common.Models.Result and Error (outside service plug-in): the outcome of a store call.
namespace SA.Common.Models
{
	public class Result
	{
		public readonly Error Error;

		public Result(Error error = null)
		{
			Error = error;
		}

		public bool IsSucceeded
		{
			get { return Error == null; }
		}
	}

	public class Error
	{
		public int Code;
		public string Message;
	}
}
