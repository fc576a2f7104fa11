// Stand-in for mXparser's Expression (org.mariuszgromada.math.mxparser): reads mXparser syntax, translates it
// to NCalc (NCalcSync package) and evaluates it in doubles: booleans give 1/0, a syntax error gives NaN.
//
// Supported mXparser syntax: numbers (1, 2.5, .5, 1e3), arguments (case-sensitive names), constants pi and e,
// ( ) and ',', + - * / ^ (power) # (modulo), = == (equal), <> != ~= (not equal), < <= > >=,
// & && (and), | || (or), ~ (not), functions if(c,a,b) min(..) max(..) abs floor ceil round(x[,n]) sqrt
// mod(a,b) sgn ln log10 exp. Any nonzero value is true, as in mXparser.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace org.mariuszgromada.math.mxparser
{
	public class Expression
	{
		private string expressionString;
		private readonly List<Argument> arguments = new List<Argument>();
		private bool verbose;
		private string errorMessage = "";

		private NCalc.Expression compiled;
		private bool dirty = true;
		private bool syntaxOk;

		public Expression(string expressionString, params Argument[] arguments)
		{
			this.expressionString = expressionString ?? "";
			addArguments(arguments);
		}

		public void addArguments(params Argument[] arguments)
		{
			if (arguments == null) return;
			foreach (Argument a in arguments)
			{
				if (a != null) this.arguments.Add(a);
			}
			dirty = true;
		}

		public Argument getArgument(string argumentName)
		{
			return arguments.Find(a => a.getArgumentName() == argumentName);
		}

		public string getExpressionString() { return expressionString; }

		public void setExpressionString(string expressionString)
		{
			this.expressionString = expressionString ?? "";
			dirty = true;
		}

		public void setVerboseMode() { verbose = true; }
		public void setSilentMode() { verbose = false; }
		public bool getVerboseMode() { return verbose; }

		public string getErrorMessage() { return errorMessage; }

		/// <summary>True when the expression is valid (mXparser's NO_SYNTAX_ERRORS).</summary>
		public bool checkSyntax()
		{
			Compile();
			return syntaxOk;
		}

		public double calculate()
		{
			Compile();
			double result = double.NaN;
			if (syntaxOk)
			{
				foreach (Argument a in arguments)
				{
					compiled.Parameters[a.getArgumentName()] = a.getArgumentValue();
				}
				try
				{
					result = ToDouble(compiled.Evaluate());
				}
				catch (Exception e)
				{
					errorMessage = "[" + expressionString + "] evaluation error: " + e.Message;
					result = double.NaN;
				}
			}
			if (verbose)
			{
				// Verbose mode here prints one result line per calculate call, whereas mXparser's
				// verbose mode also prints its parsing and calculation steps.
				Console.WriteLine("[mXparser] " + expressionString + " = " + result.ToString(CultureInfo.InvariantCulture) + (syntaxOk ? "" : " (" + errorMessage + ")"));
			}
			return result;
		}

		private void Compile()
		{
			if (!dirty) return;
			dirty = false;
			compiled = null;
			syntaxOk = false;
			string translated;
			string error = Translate(out translated);
			if (error == null)
			{
				try
				{
					NCalc.Expression e = new NCalc.Expression(translated, NCalc.ExpressionOptions.AllowBooleanCalculation | NCalc.ExpressionOptions.NoCache);
					if (e.HasErrors())
					{
						error = e.Error != null ? e.Error.Message : "syntax error";
					}
					else
					{
						AddFunctions(e);
						compiled = e;
					}
				}
				catch (Exception ex)
				{
					error = ex.Message;
				}
			}
			if (error != null)
			{
				errorMessage = "[" + expressionString + "] syntax error: " + error;
				return;
			}
			errorMessage = "[" + expressionString + "] no syntax errors.";
			syntaxOk = true;
		}

		private static readonly HashSet<string> functions = new HashSet<string>
		{
			"if", "min", "max", "abs", "floor", "ceil", "round", "sqrt", "mod", "sgn", "ln", "log10", "exp",
		};

		/// <summary>mXparser tokens to NCalc text; returns an error message or null.</summary>
		private string Translate(out string result)
		{
			StringBuilder sb = new StringBuilder();
			result = null;
			string s = expressionString;
			int i = 0, n = s.Length;
			while (i < n)
			{
				char c = s[i];
				if (char.IsWhiteSpace(c)) { i++; continue; }
				if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
				{
					int start = i;
					while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
					if (i < n && (s[i] == 'e' || s[i] == 'E'))
					{
						int j = i + 1;
						if (j < n && (s[j] == '+' || s[j] == '-')) j++;
						if (j < n && char.IsDigit(s[j]))
						{
							i = j;
							while (i < n && char.IsDigit(s[i])) i++;
						}
					}
					double v;
					if (!double.TryParse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out v))
					{
						return "invalid number '" + s.Substring(start, i - start) + "'";
					}
					sb.Append(' ').Append(Literal(v)).Append(' ');
					continue;
				}
				if (char.IsLetter(c) || c == '_')
				{
					int start = i;
					while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++;
					string name = s.Substring(start, i - start);
					int k = i;
					while (k < n && char.IsWhiteSpace(s[k])) k++;
					bool isCall = k < n && s[k] == '(';
					if (isCall)
					{
						if (!functions.Contains(name)) return "unknown function '" + name + "'";
						sb.Append(" mx_").Append(name);
					}
					else if (getArgument(name) != null)
					{
						sb.Append(" [").Append(name).Append("] ");
					}
					else if (name == "pi")
					{
						sb.Append(' ').Append(Literal(Math.PI)).Append(' ');
					}
					else if (name == "e")
					{
						sb.Append(' ').Append(Literal(Math.E)).Append(' ');
					}
					else
					{
						return "unknown name '" + name + "'";
					}
					continue;
				}
				string two = i + 1 < n ? s.Substring(i, 2) : null;
				switch (two)
				{
					case "&&": sb.Append(" && "); i += 2; continue;
					case "||": sb.Append(" || "); i += 2; continue;
					case "==": sb.Append(" == "); i += 2; continue;
					case "<>":
					case "!=":
					case "~=": sb.Append(" != "); i += 2; continue;
					case "<=": sb.Append(" <= "); i += 2; continue;
					case ">=": sb.Append(" >= "); i += 2; continue;
				}
				switch (c)
				{
					case '+': case '-': case '*': case '/': case '(': case ')': case ',': case '<': case '>':
						sb.Append(' ').Append(c).Append(' '); break;
					case '^': sb.Append(" ** "); break;
					case '#': sb.Append(" % "); break;
					case '=': sb.Append(" == "); break;
					case '&': sb.Append(" && "); break;
					case '|': sb.Append(" || "); break;
					case '~': sb.Append(" !"); break;
					default: return "unexpected '" + c + "' at " + i;
				}
				i++;
			}
			if (sb.Length == 0) return "empty expression";
			result = sb.ToString();
			return null;
		}

		private static string Literal(double v)
		{
			string t = v.ToString("R", CultureInfo.InvariantCulture);
			if (t.IndexOf('.') < 0 && t.IndexOf('E') < 0) t += ".0";
			return t;
		}

		private static double ToDouble(object o)
		{
			if (o == null) return double.NaN;
			if (o is bool) return (bool)o ? 1 : 0;
			return Convert.ToDouble(o, CultureInfo.InvariantCulture);
		}

		private static void AddFunctions(NCalc.Expression e)
		{
			Func<NCalc.Handlers.FunctionData, int, double> arg = (d, i) => ToDouble(d.Evaluate(i));
			e.Functions["mx_if"] = d =>
			{
				if (d.Count != 3) throw new ArgumentException("if needs 3 arguments");
				double c = arg(d, 0);
				if (double.IsNaN(c)) return double.NaN;
				return c != 0 ? arg(d, 1) : arg(d, 2);
			};
			e.Functions["mx_min"] = d => Fold(d, arg, Math.Min);
			e.Functions["mx_max"] = d => Fold(d, arg, Math.Max);
			e.Functions["mx_abs"] = d => Math.Abs(arg(d, 0));
			e.Functions["mx_floor"] = d => Math.Floor(arg(d, 0));
			e.Functions["mx_ceil"] = d => Math.Ceiling(arg(d, 0));
			e.Functions["mx_round"] = d => Math.Round(arg(d, 0), d.Count > 1 ? (int)arg(d, 1) : 0, MidpointRounding.AwayFromZero);
			e.Functions["mx_sqrt"] = d => Math.Sqrt(arg(d, 0));
			e.Functions["mx_mod"] = d => arg(d, 0) % arg(d, 1);
			e.Functions["mx_sgn"] = d => { double v = arg(d, 0); return double.IsNaN(v) ? double.NaN : Math.Sign(v); };
			e.Functions["mx_ln"] = d => Math.Log(arg(d, 0));
			e.Functions["mx_log10"] = d => Math.Log10(arg(d, 0));
			e.Functions["mx_exp"] = d => Math.Exp(arg(d, 0));
		}

		private static object Fold(NCalc.Handlers.FunctionData d, Func<NCalc.Handlers.FunctionData, int, double> arg, Func<double, double, double> op)
		{
			if (d.Count == 0) throw new ArgumentException("needs arguments");
			double r = arg(d, 0);
			for (int i = 1; i < d.Count; i++) r = op(r, arg(d, i));
			return r;
		}
	}
}
