using System.Collections.Generic;
using System.Globalization;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Reads and evaluates the expressions of a sequence (a breakpoint's condition): values joined by
	/// the operators the token factory knows.
	/// </summary>
	public class ExpressionHelper
	{
		/// <summary>
		/// The value of the expression. A value is a quoted string, a number, true, false, null, or
		/// a name, which stands for the variable of that name in the context (the fiber's, else the
		/// sequence's, the host's, the global one; null when none has it). The operators apply by
		/// priority, higher first, left to right among equals. An empty expression gives null; one
		/// that isn't values joined by operators throws a SequenceException.
		/// </summary>
		public static object Evaluate(string expression, IScriptContext context)
		{
			var tokens = Tokenize(expression ?? string.Empty, context);
			for (var index = 0; index < tokens.Count; index++)
				if ((index % 2 == 0) != tokens[index] is ValueToken || tokens.Count % 2 == 0)
					throw new SequenceException(string.Format("Malformed expression \"{0}\"", expression));
			while (tokens.Count > 1)
			{
				var at = 1;
				for (var index = 3; index < tokens.Count; index += 2)
					if (((OperatorToken)tokens[index]).Priority > ((OperatorToken)tokens[at]).Priority)
						at = index;
				tokens[at - 1] = ((OperatorToken)tokens[at]).Eval((ValueToken)tokens[at - 1], (ValueToken)tokens[at + 1]);
				tokens.RemoveRange(at, 2);
			}
			return tokens.Count == 0 ? null : ((ValueToken)tokens[0]).Value;
		}

		static List<Token> Tokenize(string expression, IScriptContext context)
		{
			var tokens = new List<Token>();
			var parser = new TextParser(expression);
			for (parser.MovePastWhitespace(); !parser.EndOfText; parser.MovePastWhitespace())
			{
				var start = parser.Position;
				var quote = expression[start];
				var factory = start + 2 <= expression.Length ? TokenFactory.Find(expression.Substring(start, 2)) : null;
				if (factory != null)
				{
					tokens.Add(factory.Create());
					parser.MoveAhead();
					parser.MoveAhead();
				}
				else if (quote == '\'' || quote == '"')
				{
					do
						parser.MoveAhead();
					while (!parser.EndOfText && expression[parser.Position] != quote);
					parser.MoveAhead();
					tokens.Add(new ConstantToken(expression.Substring(start + 1, System.Math.Max(0, parser.Position - start - 2))));
				}
				else
				{
					while (!parser.EndOfText && !char.IsWhiteSpace(expression[parser.Position]) && "=!<>&|'\"".IndexOf(expression[parser.Position]) < 0)
						parser.MoveAhead();
					if (parser.Position == start)
						throw new SequenceException(string.Format("Unknown operator in \"{0}\"", expression));
					tokens.Add(new ConstantToken(Value(expression.Substring(start, parser.Position - start), context)));
				}
			}
			return tokens;
		}

		static object Value(string word, IScriptContext context)
		{
			double number;
			bool boolean;
			if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return number;
			if (bool.TryParse(word, out boolean))
				return boolean;
			if (word == "null" || context == null)
				return null;
			return context.GetVariable(word, VariableContext.Fiber) ?? context.GetVariable(word, VariableContext.Sequence) ?? context.GetVariable(word, VariableContext.Host) ?? context.GetVariable(word, VariableContext.Global);
		}
	}
}
