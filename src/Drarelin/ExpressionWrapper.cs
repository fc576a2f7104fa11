using org.mariuszgromada.math.mxparser;

namespace Drarelin
{
	/// <summary>
	/// A game data event's condition: the mxparser expression, a name for logs, and the last
	/// result (cacheExists is 0 until one is stored).
	/// </summary>
	public class ExpressionWrapper
	{
		public string name;
		public Expression expression;
		public double cachedResult;
		public int cacheExists;

		public ExpressionWrapper(string name, string expressionString)
		{
			this.name = name;
			expression = new Expression(expressionString);
		}

		/// <summary>
		/// Keeps the previous condition's cached result when the condition is rebuilt.
		/// </summary>
		public void CopyFrom(ExpressionWrapper other)
		{
			cachedResult = other.cachedResult;
			cacheExists = other.cacheExists;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
