/*
 * Evaluates boolean expressions such as "a and !(b or c)" against named true/false flags that are
 * stored in a private Context with SetCondition. Evaluate tokenizes the text. A small state
 * machine (StartState, OperatorState, SecondState, EndState) pushes operands, operators and "(" or
 * "!" markers onto a stack owned by BooleanParser. It folds them into a tree of And, Or, Not and
 * Variable nodes each time a right operand or ")" arrives. The finished tree is then interpreted
 * against the Context. "and" and "or" share one level and group left to right, while "!" applies
 * to the operand or group written just after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace IXVEVO.InstallTools.CSI
{
    /// <summary>
    /// Holds one flag table across calls, so flags must be set before Evaluate. Every variable in
    /// an expression is looked up during interpretation, and a missing one throws.
    /// </summary>
    public class ExpressionEvaluator
    {
        /// <summary>
        /// The Hashtable compares keys case-sensitively, so "Foo" and "foo" are separate flags.
        /// </summary>
        private Context m_context = new Context();

        // Public API
        // ----------

        public void SetCondition(string conditionName, bool state)
        {
            // The Context setter uses Hashtable.Add, so setting a name that is already present
            // throws ArgumentException instead of overwriting. Changing a flag therefore needs
            // ClearAllConditions followed by setting every flag again.
            m_context[conditionName] = state;
        }

        public void ClearAllConditions()
        {
            // A fresh Context drops every flag at once; this is the only way to change a flag
            // after it has been set.
            m_context = new Context();
        }

        /// <summary>
        /// Null returns false and "" returns true. Other text either makes Parse return null (false
        /// below) or throws ApplicationException, and a variable with no flag throws during
        /// interpretation, so callers must be ready for exceptions.
        /// </summary>
        public bool Evaluate(string expression)
        {
            if (expression == null)
                return false;

            if (expression == "")
                return true;

            BooleanParser parser = new BooleanParser(expression);
            BooleanExpression condition = parser.Parse();
            // Parse returns null when the last thing left on the stack is a bare marker, as with
            // "!" or "(" alone. Other malformed text, such as "a and" or "and a", throws from
            // Parse instead.
            if (condition == null)
            {
                // Condition is poorly formed.  Evaluates to false
                // for safety reasons.
                return false;
            }

            // And and Or use C#'s short-circuit operators. With x = true, "x or y" returns true
            // without looking up y, so an unset y raises no error, whereas "y or x" would throw.
            return condition.Interpret(m_context);
        }

        // Private implementation
        // ----------------------

        private interface BooleanExpression
        {
            /// <summary>
            /// Evaluation reads flag values only from the Context passed in; the nodes themselves
            /// hold just names and child nodes.
            /// </summary>
            bool Interpret(Context context);
        }

        private class NotBooleanExpression : BooleanExpression
        {
            private BooleanExpression exp;

            public NotBooleanExpression(BooleanExpression exp)
            {
                this.exp = exp;
            }

            public bool Interpret(Context context)
            {
                return !exp.Interpret(context);
            }
        }

        private class Context  // Container for variable payloads
        {
            private Hashtable variables = new Hashtable();

            public bool this[string variableName]
            {
                get
                {
                    // An unknown name is an error rather than false, so a misspelt flag in an
                    // expression surfaces as an ApplicationException.
                    if (variables.Contains(variableName))
                    {
                        return (bool)variables[variableName];
                    }
                    else
                    {
                        throw new ApplicationException("No context for variable [" + variableName + "] found.");
                    }
                }
                set
                {
                    // Add, rather than the indexer, makes a duplicate name throw
                    // ArgumentException, and a null name throws as well.
                    variables.Add(variableName, value);
                }
            }

            public bool Contains(string variableName)
            {
                return variables.Contains(variableName);
            }
        }

        private class VariableBooleanExpression : BooleanExpression
        {
            private string variableName;

            public VariableBooleanExpression(string variableName)
            {
                this.variableName = variableName;
            }

            public bool Interpret(Context context)
            {
                // The lookup happens only at interpretation time, so parsing succeeds for names
                // that have no flag yet.
                return context[variableName];
            }
        }

        private class AndBooleanExpression : BooleanExpression
        {
            private BooleanExpression exp1;
            private BooleanExpression exp2;

            public AndBooleanExpression(BooleanExpression exp1, BooleanExpression exp2)
            {
                this.exp1 = exp1; this.exp2 = exp2;
            }

            public bool Interpret(Context context)
            {
                return exp1.Interpret(context) && exp2.Interpret(context);
            }
        }

        private class OrBooleanExpression : BooleanExpression
        {
            private BooleanExpression exp1;
            private BooleanExpression exp2;

            public OrBooleanExpression(BooleanExpression exp1, BooleanExpression exp2)
            {
                this.exp1 = exp1; this.exp2 = exp2;
            }

            public bool Interpret(Context context)
            {
                return exp1.Interpret(context) || exp2.Interpret(context);
            }
        }

        /// <summary>
        /// Owns the stack that all state objects share. The states reach it through the Stack
        /// property and replace one another as tokens arrive.
        /// </summary>
        private class BooleanParser
        {
            protected string expression;
            protected Stack stack;
            public BooleanParser(string expression)
            {
                this.expression = expression;
                // Insert spaces around parentheses
                this.expression = this.expression.Replace("(", " ( ");
                this.expression = this.expression.Replace(")", " ) ");
                // Padding "!" lets "!a" split into "!" and "a". The words "and" and "or" are not
                // padded, so they still need whitespace around them: "aand b" yields a variable
                // named "aand".
                this.expression = this.expression.Replace("!", " ! ");
            }

            public BooleanExpression Parse()
            {
                stack = new Stack();
                BooleanState state = new StartState(this);
                // Splitting padded text such as " ( a" on \s+ produces empty strings at the ends,
                // which the Trim check skips.
                string[] tokens = Regex.Split(expression, @"\s+");
                foreach (string token in tokens)
                {
                    if (token.Trim().Length != 0)
                        state = state.Handle(token.ToString());
                }
                
                // When the text ends in a lone "!" or "(", the top is a marker string, the as-cast
                // yields null, and Evaluate reports that null as poorly formed.
                BooleanExpression result = stack.Pop() as BooleanExpression;
                // Only "!" and "(" may remain below the result. Anything else, such as the left
                // operand of a trailing operator, makes the expression invalid.
                while (Stack.Count > 0)
                {
                    // A leftover "!" belongs to an operand that never met an operator or ")". For
                    // "!a", the stack is ["!"] under Var(a), which becomes Not(a).
                    if ((Stack.Peek() as string) == "!")
                    {
                        Stack.Pop();  // Pop the not
                        BooleanExpression op1 = result;
                        result = new NotBooleanExpression(op1);
                    }
                    else if ((Stack.Peek() as string) == "(")
                    {
                        // An unclosed "(" is simply dropped, so "(a or b" evaluates like "a or b".
                        Stack.Pop();  // Pop the open-paren
                    }
                    else
                        throw new ApplicationException("Invalid expression");
                }

                return result;
            }
            internal Stack Stack
            {
                get { return stack; }
            }
        }

        /// <summary>
        /// Handle classifies one token and dispatches it. Each subclass overrides only the handlers
        /// valid at its position, so any other token reaches a base handler and throws
        /// ApplicationException.
        /// </summary>
        abstract class BooleanState
        {
            protected BooleanParser parser;

            public BooleanState(BooleanParser parser)
            {
                this.parser = parser;
            }

            public virtual BooleanState Handle(string token)
            {
                // These checks run before the variable fallback and are case-sensitive. "and" and
                // "or" can never be variable names, while "AND" or "Or" are treated as variables.
                if (token == "and" || token == "or")
                    return ProcessOp(token);

                if (token == "!")
                    return ProcessNot();

                if (token == "(")
                    return ProcessOpen();

                if (token == ")")
                    return ProcessClose();

                return ProcessVariable(token);
            }

            public virtual BooleanState ProcessOp(string token)
            {
                throw new ApplicationException("Invalid expression");
            }

            public virtual BooleanState ProcessNot()
            {
                throw new ApplicationException("Invalid expression");
            }

            public virtual BooleanState ProcessOpen()
            {
                throw new ApplicationException("Invalid expression");
            }

            public virtual BooleanState ProcessClose()
            {
                throw new ApplicationException("Invalid expression");
            }

            public virtual BooleanState ProcessVariable(string token)
            {
                throw new ApplicationException("Invalid expression");
            }
        }

        /// <summary>
        /// Expects the start of an operand: "!" and "(" stack up here, and the state stays put
        /// until a variable arrives.
        /// </summary>
        class StartState : BooleanState
        {
            public StartState(BooleanParser parser) : base(parser) {}

            public override BooleanState ProcessOp(string token)
            {
                throw new ApplicationException("Invalid expression");
            }

            public override BooleanState ProcessNot()
            {
                parser.Stack.Push("!");
                return this;
            }

            public override BooleanState ProcessOpen()
            {
                parser.Stack.Push("(");
                return this;
            }

            public override BooleanState ProcessClose()
            {
                throw new ApplicationException("Invalid expression");
            }

            public override BooleanState ProcessVariable(string token)
            {
                // A first operand has no operator below it yet, so it is pushed as a finished node
                // with nothing to fold.
                parser.Stack.Push(new VariableBooleanExpression(token));
                return new OperatorState(parser);
            }
        }

        /// <summary>
        /// Reached after a complete operand that may still sit inside an open group; only "and",
        /// "or" or ")" may follow.
        /// </summary>
        class OperatorState : BooleanState
        {
            public OperatorState(BooleanParser parser) : base(parser) {}

            public override BooleanState ProcessOp(string token)
            {
                // The operator is pushed as its word and consumed by CollapseStack when the right
                // operand arrives.
                parser.Stack.Push(token);
                return new SecondState(parser);
            }

            /// <summary>
            /// ")" ends the innermost group: pending "!" markers are applied to its value, its "("
            /// is removed, and the value is combined with the "!" and operator before the group.
            /// </summary>
            public override BooleanState ProcessClose()
            {
                // The SecondState is created only to reach CollapseStack; the parser stays in
                // OperatorState. For "a and (b or c)", the first collapse leaves Or(b,c) on "(",
                // the "(" is popped, and the second collapse folds the group with "and" and a into
                // And(a, Or(b,c)).
                SecondState reducer = new SecondState(parser);
                reducer.CollapseStack();
                BooleanExpression exp = parser.Stack.Pop() as BooleanExpression;
                // When no "(" is on top, as for "a)", nothing is popped and the value goes
                // straight back.
                if ((parser.Stack.Count > 0) && ((parser.Stack.Peek() as string) == "("))
                    parser.Stack.Pop();
                parser.Stack.Push(exp);
                reducer.CollapseStack();
                return this;
            }

        }

        /// <summary>
        /// Expects a right operand after an operator. "!" markers may come before it, and "(" hands
        /// over to StartState for a nested group.
        /// </summary>
        class SecondState : BooleanState
        {
            public SecondState(BooleanParser parser) : base(parser) { }

            public override BooleanState ProcessNot()
            {
                parser.Stack.Push("!");
                return this;
            }

            public override BooleanState ProcessOpen()
            {
                parser.Stack.Push("(");
                return new StartState(parser);
            }

            public override BooleanState ProcessVariable(string token)
            {
                // The variable is pushed as the raw token string; CollapseStack turns any non-node
                // it pops into a VariableBooleanExpression.
                parser.Stack.Push(token);
                CollapseStack();
                // After the collapse, the stack holds one node with either nothing or an open "("
                // beneath it. With "(", the group is still open and goes to OperatorState; with
                // nothing beneath, it goes to EndState.
                BooleanExpression exp1 = parser.Stack.Pop() as BooleanExpression;
                if ((parser.Stack.Count > 0) && ((parser.Stack.Peek() as string) == "("))
                {
                    parser.Stack.Push(exp1);
                    return new OperatorState(parser);
                }
                else
                {
                    parser.Stack.Push(exp1);
                    return new EndState(parser);
                }
            }

            /// <summary>
            /// This expects the stack, from the top, as right operand, optional "!" markers,
            /// operator, left operand, optional "!" and "(" markers. It recurses until it reaches
            /// an open paren or the bottom of the stack, so "a and b or c" nests left to right as
            /// ((a and b) or c), with no precedence between and and or. An operand with no
            /// operator below it only gets its "!" markers.
            /// </summary>
            internal void CollapseStack()
            {
                object obj2 = parser.Stack.Pop();
                BooleanExpression exp2 = obj2 as BooleanExpression;
                if (exp2 == null)
                {
                    exp2 = new VariableBooleanExpression(obj2 as string);
                }
                // Markers directly beneath the right operand were written just before it. "a and
                // !!b" wraps b twice, giving And(a, Not(Not(b))).
                while ((parser.Stack.Count > 0) && ((parser.Stack.Peek() as string) == "!"))
                {
                    parser.Stack.Pop();
                    BooleanExpression op2 = exp2;
                    exp2 = new NotBooleanExpression(op2);
                }

                if ((parser.Stack.Count == 0) || ((parser.Stack.Peek() as string) == "("))
                {
                    parser.Stack.Push(exp2);
                    return;
                }

                // If a node sits where an operator is expected, the cast gives null and the result
                // is "Invalid operator" below.
                string op = parser.Stack.Pop() as string;

                object obj1 = parser.Stack.Pop();
                BooleanExpression exp1 = obj1 as BooleanExpression;
                if (exp1 == null)
                    exp1 = new VariableBooleanExpression(obj1 as string);

                // Markers under the left operand bind only to it: "!a and b" gives And(Not(a), b),
                // not Not(And(a, b)).
                while ((parser.Stack.Count > 0) && ((parser.Stack.Peek() as string) == "!"))
                {
                    parser.Stack.Pop();
                    BooleanExpression op1 = exp1;
                    exp1 = new NotBooleanExpression(op1);
                }

                BooleanExpression nextExpression = null;
                // Each operator is folded as soon as its right operand arrives, so "a or b and c"
                // becomes And(Or(a,b), c). With a=true, b=false and c=false that is false, where
                // and-before-or would give true.
                if (op == "and")
                    nextExpression = new AndBooleanExpression(exp1, exp2);
                else if (op == "or")
                    nextExpression = new OrBooleanExpression(exp1, exp2);
                else
                    throw new ApplicationException("Invalid operator");

                while ((parser.Stack.Count > 0) && ((parser.Stack.Peek() as string) == "!"))
                {
                    parser.Stack.Pop();
                    BooleanExpression op1 = nextExpression;
                    nextExpression = new NotBooleanExpression(op1);
                }

                if ((parser.Stack.Count > 0) && ((parser.Stack.Peek() as string) != "("))
                {
                    parser.Stack.Push(nextExpression);
                    CollapseStack();
                }
                else
                {
                    parser.Stack.Push(nextExpression);
                }
            }
        }

        /// <summary>
        /// Reached when the stack holds a single finished node with no open group. Another operator
        /// continues the chain, while ")" only switches to OperatorState and leaves the stack
        /// unchanged.
        /// </summary>
        class EndState : BooleanState
        {
            public EndState(BooleanParser parser) : base(parser) { }

            public override BooleanState ProcessOp(string token)
            {
                parser.Stack.Push(token);
                return new SecondState(parser);
            }

            public override BooleanState ProcessClose()
            {
                return new OperatorState(parser);
            }
        }
    }
}
