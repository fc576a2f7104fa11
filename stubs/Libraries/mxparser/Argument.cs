// Stand-in for mXparser's Argument (org.mariuszgromada.math.mxparser): a named value an Expression reads.
using System;

namespace org.mariuszgromada.math.mxparser
{
	public class Argument
	{
		private readonly string argumentName;
		private double argumentValue = double.NaN;

		/// <summary>"name" (value NaN until set) or "name = number".</summary>
		public Argument(string argumentDefinitionString)
		{
			string def = argumentDefinitionString.Trim();
			int eq = def.IndexOf('=');
			if (eq < 0)
			{
				argumentName = def;
				return;
			}
			argumentName = def.Substring(0, eq).Trim();
			double v;
			// Only a plain number is read after '='. Any other right side leaves the value NaN in
			// this stub, whereas mXparser evaluates it as an expression.
			if (double.TryParse(def.Substring(eq + 1).Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v))
			{
				argumentValue = v;
			}
		}

		public Argument(string argumentName, double argumentValue)
		{
			this.argumentName = argumentName.Trim();
			this.argumentValue = argumentValue;
		}

		public string getArgumentName() { return argumentName; }
		public double getArgumentValue() { return argumentValue; }
		public void setArgumentValue(double argumentValue) { this.argumentValue = argumentValue; }

		public override string ToString() { return argumentName + " = " + argumentValue; }
	}
}
