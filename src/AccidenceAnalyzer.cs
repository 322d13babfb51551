/*
 * Parses an infix expression into postfix tokens and then evaluates those tokens with a stack of
 * operands. Parse cuts the text at operator characters outside quotes and builds Operand and
 * Operator tokens. It reorders them by precedence into m_tokens, which Evaluate walks from first
 * to last, so Parse must succeed before Evaluate has anything to work on. Each Parse replaces the
 * tokens of the one before. Operands can be rewritten through OnAccidenceAnalysis while parsing,
 * and calls written as name(args) are answered through OnCallBack while evaluating.
 */
using System;
using System.Collections.Generic;

namespace Zenrolor.Basic
{
    /// <summary>
    /// 操作符.
    /// </summary>
    public class Operator
    {
        private OperatorType type = OperatorType.END;
        /// <summary>
        /// Parse stores the operator text here: one character, a two-character comparison such as
        /// "&lt;=", or, for an opening bracket, the preceding function name plus "(". Evaluate uses
        /// that last form to tell a call from a plain group.
        /// </summary>
        private string value = "";

        public Operator(OperatorType type, string value)
        {
            this.type = type;
            this.value = value;
        }

        /// <summary>
        /// 操作符类型.
        /// </summary>
        public OperatorType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// 操作符值.
        /// </summary>
        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }


    /// <summary>
    /// An operand token. Type is the category ConvertOperand chose from the text, and Value starts
    /// as that text, not as a parsed number (for a function it is the bare name). Evaluate parses
    /// values again each time an operator needs them.
    /// </summary>
    public class Operand
    {
        private OperandType type = OperandType.STRING;
        private string key = "";
        private object value = null;

        public Operand(OperandType type, object value)
        {
            this.type = type;
            this.value = value;
        }

        public OperandType Type
        {
            get { return type; }
            set { type = value; }
        }

        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public object Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }

    /// <summary>
    /// 词法分析器.
    /// </summary>
    public class AccidenceAnalyzer
    {
        /// <summary>
        /// Holds the single characters FindOperator splits on. "&lt;=", "&gt;=" and "&lt;&gt;" are
        /// not listed, because AdjustOperator builds them from "&lt;" or "&gt;" and the next
        /// character. Inclusive and Repulsive edit this string per instance, and the change applies
        /// to later Parse calls.
        /// </summary>
        private string m_Operator = "()!*/%+-<>=&|,";
        /// <summary>
        /// Postfix token list filled by Parse. It is ordered so that enumeration, which a
        /// Stack&lt;T&gt; does from top to bottom, yields the tokens from first to last: "1+2"
        /// gives the operand 1, the operand 2, then an ADD operator.
        /// </summary>
        private Stack<Object> m_tokens = null;
        /// <summary>
        /// Set only when Parse fails on an operand or an operator. An empty or unbalanced
        /// expression fails without changing it, and a successful Parse does not clear it, so read
        /// it only after Parse returns false.
        /// </summary>
        private string m_Message = "";

        /// <summary>
        /// 错误信息.
        /// </summary>
        public string Message
        {
            get { return m_Message; }
        }

        /// <summary>
        /// 语汇列表(操作数/操作符).
        /// </summary>
        public Stack<Object> Tokens
        {
            // Returns the same stack that Parse clears and refills, so a caller holding it sees
            // the result of the next Parse.
            get { return m_tokens; }
        }

        /// <summary>
        /// 设置包含的操作符) (.
        /// </summary>
        public string Inclusive
        {
            set
            {
                // Adds each character not already present. A character ConvertOperator has no case
                // for is still split out by FindOperator, but Parse then fails on it with an
                // invalid-operator message.
                char[] chars = value.ToCharArray();
                foreach (char ch in chars)
                {
                    if (m_Operator.IndexOf(ch) == -1)
                    {
                        m_Operator += ch.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// 设置排除的操作符 +-
        /// </summary>
        public string Repulsive
        {
            set
            {
                // Removes each listed character that is present, so Parse no longer splits there;
                // with "-" removed, "a-b" is read as one operand of that text. Characters not in
                // the list are ignored.
                char[] chars = value.ToCharArray();
                int pos = 0;
                foreach (char ch in chars)
                {
                    pos = m_Operator.IndexOf(ch);
                    if (pos > -1)
                    {
                        m_Operator = m_Operator.Remove(pos, 1);
                    }
                }
            }
        }

        /// <summary>
        /// 初始化.
        /// </summary>
        public AccidenceAnalyzer()
        {
            m_tokens = new Stack<Object>();
        }

        /// <summary>
        /// 中序表达式转后序表达式
        /// </summary>
        /// <param name="exp">中序表达式.</param>
        /// <returns>true:解析成功   false:解析失败.</returns>
        public bool Parse(string exp)
        {
            // Cleared first so that a failed parse leaves no tokens and Evaluate reports failure.
            // Tokens are built in a local stack and copied into m_tokens only once parsing has
            // succeeded.
            m_tokens.Clear();
            // An empty or blank expression and unbalanced brackets or quotes both fail here
            // without setting Message.
            if (exp == null || exp.Trim() == "")
            {
                return false;
            }
            if (!IsMatching(exp))
            {
                return false;
            }
            // tokens receives the output in order, operands and operators alike. operators holds
            // pending operators and opening brackets until precedence or a ")" moves them to the
            // output.
            Stack<Object> tokens = new Stack<Object>();
            Stack<Operator> operators = new Stack<Operator>();
            Operand operand;
            OperandType operandType = OperandType.STRING;
            OperatorType operatorType = OperatorType.ERR;
            string currentOpd = "";
            // currentOpt keeps the previous operator from one pass to the next; the isNS test
            // below reads it before it is overwritten.
            string currentOpt = "";
            int posOperator = 0;
            int funcCnt = 0;

            exp = exp == null ? "" : exp;
            // Each pass cuts the text before the next operator off the front of exp, pushes it as
            // an operand if it is not empty, handles the operator, and then drops both. For
            // "a*(b+1)" the passes stop at "*", "(", "+" and ")", and the output is a b 1 ADD LB
            // RB MUL; a plain group keeps its bracket tokens, which Evaluate passes over.
            while (exp != "")
            {
                posOperator = FindOperator(exp);
                if (posOperator == -1)//最后一个操作数.
                {
                    // Unlike operands met before an operator, this last operand goes to
                    // OnAccidenceAnalysis whatever its type, so a handler also sees a trailing
                    // number.
                    operand = new Operand(ConvertOperand(exp), exp);
                    if (this.OnAccidenceAnalysis == null)
                    {
                        tokens.Push(operand);
                    }
                    else
                    {
                        // The handler may replace the operand through ref. A false result aborts
                        // the whole parse with a message naming the operand's value.
                        if (this.OnAccidenceAnalysis(ref operand))//通知外部进行解析
                        {
                            tokens.Push(operand);
                        }
                        else
                        {
                            m_Message = "解析操作数:" + System.Convert.ToString(operand.Value) + "失败";
                            tokens.Clear();
                            return false;
                        }
                    }
                    break;
                }
                else if (posOperator >= 0)//更新操作数、操作符和位置.
                {
                    bool isNS = false;
                    currentOpd = exp.Substring(0, posOperator);
                    // A "-" at the front of the remaining text is a negative sign unless the
                    // previous operator was ")". In "2*-3" the "-" follows "*" and becomes NS; in
                    // "(2)-3" it follows ")" and is left to IsDyadicOperator, which makes it SUB.
                    if (posOperator == 0 && currentOpt != ")" && (exp.Substring(posOperator, 1) == "-"))
                    {
                        isNS = true;
                    }
                    currentOpt = exp.Substring(posOperator, 1);
                    currentOpd = currentOpd.Trim();

                    // Text before "(" is a function name. funcCnt counts open function calls so
                    // that bare words inside them are treated as arguments. A function's "(" keeps
                    // the name in its value, so Evaluate can tell it from a plain group.
                    if (currentOpt == "(")
                    {
                        if (currentOpd != "")
                        {
                            funcCnt++;
                        }
                        if (currentOpd != "")
                        {
                            // The name operand is typed FUNC because "(" is appended before
                            // ConvertOperand is called, but its value is the bare name that
                            // Evaluate later passes to OnCallBack.
                            tokens.Push(new Operand(ConvertOperand(currentOpd + "("), currentOpd));//函数名
                        }
                        // An opening bracket is pushed without a priority check, so nothing is
                        // moved out when a group starts.
                        operators.Push(new Operator(OperatorType.LB, currentOpd + "("));
                    }
                    else if (currentOpt == ")")
                    {
                        // Text before ")" is the last operand inside the brackets.
                        if (currentOpd != "") //操作数 
                        {
                            operandType = ConvertOperand(currentOpd);
                            // Here and in the same test after other operators, a STRING operand
                            // goes to OnAccidenceAnalysis when a handler is set, and other types
                            // are pushed as they are. funcCnt does not change which of these
                            // happens.
                            if (operandType != OperandType.STRING || funcCnt > 0)
                            {
                                if (operandType == OperandType.STRING)
                                {
                                    operand = new Operand(ConvertOperand(currentOpd), currentOpd);
                                    if (this.OnAccidenceAnalysis == null)
                                    {
                                        tokens.Push(operand);
                                    }
                                    else
                                    {
                                        if (this.OnAccidenceAnalysis(ref operand))//通知外部进行解析
                                        {
                                            tokens.Push(operand);
                                        }
                                        else
                                        {
                                            m_Message = "解析操作数:" + System.Convert.ToString(operand.Value) + "失败";
                                            tokens.Clear();
                                            return false;
                                        }
                                    }
                                }
                                else
                                {
                                    tokens.Push(new Operand(ConvertOperand(currentOpd), currentOpd));
                                }
                            }
                            else
                            {
                                operand = new Operand(ConvertOperand(currentOpd), currentOpd);
                                if (this.OnAccidenceAnalysis == null)
                                {
                                    tokens.Push(operand);
                                }
                                else
                                {
                                    if (this.OnAccidenceAnalysis(ref operand))//通知外部进行解析
                                    {
                                        tokens.Push(operand);
                                    }
                                    else
                                    {
                                        m_Message = "解析操作数:" + System.Convert.ToString(operand.Value) + "失败";
                                        tokens.Clear();
                                        return false;
                                    }
                                }
                            }
                        }
                        // Moves operators out down to the nearest "(", then emits that "("
                        // followed by a ")" token, so a call's LB and RB stand together right
                        // after its arguments. With no "(" on the stack the loop empties it.
                        while (operators.Count > 0)//弹出()之间到操作符.
                        {
                            if (operators.Peek().Type != OperatorType.LB)
                            {
                                tokens.Push(operators.Pop());
                            }
                            else
                            {
                                tokens.Push(operators.Pop());
                                tokens.Push(new Operator(OperatorType.RB, ")"));
                                break;
                            }
                        }
                        if (funcCnt > 0)
                        {
                            funcCnt--;
                        }
                    }
                    else
                    {
                        if (currentOpd != "") //操作数
                        {
                            operandType = ConvertOperand(currentOpd);
                            // Same typing rule as in the ")" branch: a STRING operand passes
                            // through OnAccidenceAnalysis and other types are pushed directly.
                            if (operandType != OperandType.STRING || funcCnt > 0)
                            {
                                if (operandType == OperandType.STRING)
                                {
                                    operand = new Operand(ConvertOperand(currentOpd), currentOpd);
                                    if (this.OnAccidenceAnalysis == null)
                                    {
                                        tokens.Push(operand);
                                    }
                                    else
                                    {
                                        if (this.OnAccidenceAnalysis(ref operand))//通知外部进行解析
                                        {
                                            tokens.Push(operand);
                                        }
                                        else
                                        {
                                            m_Message = "解析操作数:" + System.Convert.ToString(operand.Value) + "失败";
                                            tokens.Clear();
                                            return false;
                                        }
                                    }
                                }
                                else
                                {
                                    tokens.Push(new Operand(ConvertOperand(currentOpd), currentOpd));
                                }
                            }
                            else
                            {
                                operand = new Operand(ConvertOperand(currentOpd), currentOpd);
                                if (this.OnAccidenceAnalysis == null)
                                {
                                    tokens.Push(operand);
                                }
                                else
                                {
                                    if (this.OnAccidenceAnalysis(ref operand))//通知外部进行解析
                                    {
                                        tokens.Push(operand);
                                    }
                                    else
                                    {
                                        m_Message = "解析操作数:" + System.Convert.ToString(operand.Value) + "失败";
                                        tokens.Clear();
                                        return false;
                                    }
                                }
                            }
                        }

                        // Extends "<" to "<=" or "<>", and ">" to ">=", moving posOperator onto
                        // the second character so the cut below skips both. For "a<=b", position 1
                        // becomes 2 and exp continues with "b".
                        currentOpt = AdjustOperator(currentOpt, exp, posOperator, out posOperator);
                        // A negative sign found above is forced to NS. Otherwise IsDyadicOperator
                        // picks the binary or unary reading from what has been emitted so far.
                        if (isNS)
                        {
                            operatorType = ConvertOperator(currentOpt, false);
                        }
                        else
                        {
                            operatorType = ConvertOperator(currentOpt, IsDyadicOperator(ref tokens, ref operators, currentOpd));
                        }
                        // ERR comes from an operator with no unary form used where there is no
                        // left operand, as in "*3" at the start, or from a character
                        // ConvertOperator does not know.
                        if (operatorType == OperatorType.ERR)
                        {
                            m_Message = "无效运算符:" + currentOpt;
                            tokens.Clear();
                            return false;
                        }
                        // Moves stacked operators to the output while the top is not "(" and the
                        // new operator does not bind tighter, then pushes the new one.
                        if (operators.Count == 0)
                        {
                            operators.Push(new Operator(operatorType, currentOpt));
                        }
                        else
                        {
                            if (operators.Peek().Type == OperatorType.LB)
                            {
                                operators.Push(new Operator(operatorType, currentOpt));
                            }
                            else if (OperatorPriority(operatorType, operators.Peek().Type) > 0)
                            {
                                operators.Push(new Operator(operatorType, currentOpt));
                            }
                            else
                            {
                                // Equal operators leave left to right: in "2-3-4" the second "-"
                                // pops the first, giving 2 3 SUB 4 SUB, which evaluates to -5. The
                                // loop stops at "(", so operators inside brackets never pop the
                                // ones outside.
                                while (operators.Count > 0 && operators.Peek().Type != OperatorType.LB && OperatorPriority(operatorType, operators.Peek().Type) <= 0)
                                {
                                    tokens.Push(operators.Pop());
                                }
                                operators.Push(new Operator(operatorType, currentOpt));
                            }
                        }
                    }
                    // Cuts off the operator (both characters of a two-character comparison) and
                    // trims, so spaces around tokens do not matter.
                    exp = exp.Substring(posOperator + 1).Trim();
                    // An operator other than ")" at the end has no right operand.
                    if (exp == "" && currentOpt != ")")
                    {
                        m_Message = "无效运算符:" + currentOpt;
                        tokens.Clear();
                        return false;
                    }
                }
            }
            // Operators still pending when the text runs out go to the output in stack order, the
            // most recent first.
            while (operators.Count > 0)
            {
                tokens.Push(operators.Pop());
            }

            // tokens holds the output with the first token at the bottom. Moving it into m_tokens
            // flips it so that the first token is on top, where enumeration in Evaluate begins.
            while (tokens.Count > 0)
            {
                m_tokens.Push(tokens.Pop());
            }


            return true;
        }


        /// <summary>
        /// 表达式运算.
        /// </summary>
        /// <param name="isOk">true:成功  false:失败.</param>
        /// <returns>表达式的值.</returns>
        public Object Evaluate(ref bool isOk)
        {
            // Nothing to evaluate when Parse has not run or has failed.
            if (this.m_tokens.Count == 0)
            {
                isOk = false;
                return null;
            }

            // isOk stays false on every early return; only a single remaining value at the end
            // sets it to true.
            isOk = false;
            Object obj = null;
            bool isFunc = false;
            // operands is the working stack. funcParam holds the arguments gathered at a call's
            // "(" until its ")" token, and isFunc carries that state from the LB case to the RB
            // case.
            Stack<Operand> operands = new Stack<Operand>();
            Stack<Object> funcParam = new Stack<Object>();

            Operand opd0, opd1;
            // Enumerates m_tokens in postfix order without changing it or its operands, so
            // Evaluate can run again on the same parse, for example with another OnCallBack.
            foreach (Object ts in m_tokens)
            {
                if (ts is Operand)
                {
                    operands.Push((Operand)ts);//参数.
                }
                else
                {
                    OperatorType t = ((Operator)ts).Type;
                    switch (t)
                    {
                        case Zenrolor.Basic.OperatorType.LB:
                            // Only a function's "(", whose value holds the function name, starts an
                            // argument run. Operands above the nearest FUNC are moved into
                            // funcParam, and the stack order puts the last argument first.
                            if (operands.Count > 0 && ((Operator)ts).Value != "(")
                            {
                                funcParam.Clear();
                                isFunc = false;
                                // Looks through the whole operand stack for a FUNC. Nested calls
                                // work because each inner call is resolved at its own ")" token
                                // before the outer "(" token is reached.
                                foreach (Operand op in operands)
                                {
                                    if (op.Type == OperandType.FUNC)
                                    {
                                        isFunc = true;
                                        break;
                                    }
                                }
                                if (isFunc)
                                {
                                    // For "f(a,b)" the output is f a b CA LB RB. Here b and then a
                                    // are popped onto funcParam, so funcParam.ToArray() at RB
                                    // gives {a, b}, in call order.
                                    while (operands.Count > 0)
                                    {
                                        opd0 = operands.Peek();
                                        if (opd0.Type != OperandType.FUNC)
                                        {
                                            opd0 = operands.Pop();
                                            funcParam.Push(opd0.Value);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            break;
                        case Zenrolor.Basic.OperatorType.RB:
                            // Calls the callback after a function's "(", with an empty argument
                            // list for a zero-argument call; a plain "(" group does nothing here.
                            // The function name operand is consumed only when a callback exists.
                            if (isFunc)//函数调用
                            {
                                isFunc = false;
                                if (this.OnCallBack != null)
                                {
                                    object objValue;
                                    bool isFuncOk = false;
                                    // Pops the FUNC operand, whose value is the bare function
                                    // name, and passes the gathered arguments in call order.
                                    objValue = this.OnCallBack(System.Convert.ToString(operands.Pop().Value), funcParam.ToArray(), ref isFuncOk);
                                    // Whatever the callback returns is pushed as a NUMBER operand.
                                    // On failure the evaluation fails, as it does on a failed
                                    // type check in any operator case.
                                    if (isFuncOk)
                                    {
                                        operands.Push(new Operand(OperandType.NUMBER, objValue));
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                                // The arguments are discarded whether or not a handler ran.
                                funcParam.Clear();
                            }
                            break;
                        // Accepts a number or Boolean text, and any nonzero value counts as true,
                        // so "!0" gives true and "!5" gives false. The result is typed BOOLEAN,
                        // unlike the comparison results below, which carry a bool under NUMBER.
                        case Zenrolor.Basic.OperatorType.NOT:
                            opd0 = operands.Pop();
                            if (IsCanConvertToNumber(opd0.Value))
                            {
                                operands.Push(new Operand(OperandType.BOOLEAN, (!ConvertToBoolean(opd0.Value))));
                            }
                            else
                            {
                                return null;//异常.
                            }
                            break;
                        // Unary plus turns the operand into a decimal, so "+5" yields the number
                        // 5, while a lone "5" is returned as its text.
                        case Zenrolor.Basic.OperatorType.PS:
                            opd0 = operands.Pop();
                            if (IsNumber(opd0.Value))
                            {
                                operands.Push(new Operand(OperandType.NUMBER, (ConvertToNumber(opd0.Value))));
                            }
                            else
                            {
                                return null;//异常
                            }
                            break;
                        // Requires a number, so a Boolean such as the result of a comparison fails
                        // here.
                        case Zenrolor.Basic.OperatorType.NS:
                            opd0 = operands.Pop();
                            if (IsNumber(opd0.Value))
                            {
                                operands.Push(new Operand(OperandType.NUMBER, (-ConvertToNumber(opd0.Value))));
                            }
                            else
                            {
                                return null;//异常
                            }
                            break;
                        case Zenrolor.Basic.OperatorType.MUL:
                            // Binary cases pop the right operand into opd0 first and the left one
                            // into opd1, and compute opd1 op opd0. For "7-2" the output 7 2 SUB
                            // pops 2, then 7, and gives 5. IsNumber rejects bool values, so
                            // "(1<2)+1" fails.
                            opd0 = operands.Pop();
                            opd1 = operands.Pop();
                            if (IsNumber(opd0.Value) && IsNumber(opd1.Value))
                            {
                                operands.Push(new Operand(OperandType.NUMBER, (ConvertToNumber(opd1.Value) * ConvertToNumber(opd0.Value))));
                            }
                            else
                            {
                                return null;//异常
                            }
                            break;
                        case Zenrolor.Basic.OperatorType.DIV:
                            opd0 = operands.Pop();
                            opd1 = operands.Pop();
                            // A zero divisor fails the evaluation, as a non-numeric operand does.
                            if (IsNumber(opd0.Value) && IsNumber(opd1.Value) && ConvertToNumber(opd0.Value) != 0)
                            {
                                // Values are decimals, so 7/2 gives 3.5 rather than 3.
                                operands.Push(new Operand(OperandType.NUMBER, (ConvertToNumber(opd1.Value) / ConvertToNumber(opd0.Value))));
                            }
                            else
                            {
                                return null;//异常
                            }
                            break;
                        case Zenrolor.Basic.OperatorType.MOD:
                            opd0 = operands.Pop();
                            opd1 = operands.Pop();
                            if (IsNumber(opd0.Value) && IsNumber(opd1.Value) && ConvertToNumber(opd0.Value) != 0)
                            {
                                // The decimal remainder takes the sign of the left value: -7 and 3
                                // give -1.
                                operands.Push(new Operand(OperandType.NUMBER, (ConvertToNumber(opd1.Value) % ConvertToNumber(opd0.Value))));
                            }
                            else
                            {
                                return null;//异常
                            }
                            break;
                        case Zenrolor.Basic.OperatorType.ADD:
                            opd0 = operands.Pop();
                            opd1 = operands.Pop();
                            if (IsNumber(opd0.Value) && IsNumber(opd1.Value))
                            {
                                operands.Push(new Operand(OperandType.NUMBER, (ConvertToNumber(opd1.Value) + ConvertToNumber(opd0.Value))));
                            }
                            else
                            {
                                return null;//异常
                            }
                            break;
                        case Zenrolor.Basic.OperatorType.SUB:
                            opd0 = operands.Pop();
                            opd1 = operands.Pop();
                            if (IsNumber(opd0.Value) && IsNumber(opd1.Value))
                            {
                                operands.Push(new Operand(OperandType.NUMBER, (ConvertToNumber(opd1.Value) - ConvertToNumber(opd0.Value))));
                            }
                            else
                            {
                                return null;//异常
                            }
                            break;
                        // Comparisons accept numbers or Boolean text, with true counted as 1 and
                        // false as 0, and push a bool under type NUMBER. Values are compared as
                        // numbers, so "1.0=1" is true.
                        case Zenrolor.Basic.OperatorType.LT:
                            opd0 = operands.Pop();
                            opd1 = operands.Pop();
                            if (IsCanConvertToNumber(opd0.Value) && IsCanConvertToNumber(opd1.Value))
                            {
                                operands.Push(new Operand(OperandType.NUMBER, (ConvertToNumber(opd1.Value) < ConvertToNumber(opd0.Value))));
                            }
                            else
                            {
                                return null;//异常
                            }
                            break;
                        case Zenrolor.Basic.OperatorType.LE:
                            opd0 = operands.Pop();
                            opd1 = operands.Pop();
                            if (IsCanConvertToNumber(opd0.Value) && IsCanConvertToNumber(opd1.Value))
                            {
                                operands.Push(new Operand(OperandType.NUMBER, (ConvertToNumber(opd1.Value) <= ConvertToNumber(opd0.Value))));
                            }
                            else
                            {
                                return null;//异常
                            }
                            break;
                        case Zenrolor.Basic.OperatorType.GT:
                            opd0 = operands.Pop();
                            opd1 = operands.Pop();
                            if (IsCanConvertToNumber(opd0.Value) && IsCanConvertToNumber(opd1.Value))
                            {
                                operands.Push(new Operand(OperandType.NUMBER, (ConvertToNumber(opd1.Value) > ConvertToNumber(opd0.Value))));
                            }
                            else
                            {
                                return null;//异常
                            }
                            break;
                        case Zenrolor.Basic.OperatorType.GE:
                            opd0 = operands.Pop();
                            opd1 = operands.Pop();
                            if (IsCanConvertToNumber(opd0.Value) && IsCanConvertToNumber(opd1.Value))
                            {
                                operands.Push(new Operand(OperandType.NUMBER, (ConvertToNumber(opd1.Value) >= ConvertToNumber(opd0.Value))));
                            }
                            else
                            {
                                return null;//异常
                            }
                            break;
                        case Zenrolor.Basic.OperatorType.ET:
                            opd0 = operands.Pop();
                            opd1 = operands.Pop();
                            if (IsCanConvertToNumber(opd0.Value) && IsCanConvertToNumber(opd1.Value))
                            {
                                operands.Push(new Operand(OperandType.NUMBER, (ConvertToNumber(opd1.Value) == ConvertToNumber(opd0.Value))));
                            }
                            else
                            {
                                return null;//异常
                            }
                            break;
                        case Zenrolor.Basic.OperatorType.UT:
                            opd0 = operands.Pop();
                            opd1 = operands.Pop();
                            if (IsCanConvertToNumber(opd0.Value) && IsCanConvertToNumber(opd1.Value))
                            {
                                operands.Push(new Operand(OperandType.NUMBER, (ConvertToNumber(opd1.Value) != ConvertToNumber(opd0.Value))));
                            }
                            else
                            {
                                return null;//异常
                            }
                            break;
                        // Both sides are already evaluated in postfix, so there is no
                        // short-circuit, and a call on the right runs even when the left is false.
                        // Each side becomes a bool through ConvertToBoolean, where any nonzero
                        // value is true.
                        case Zenrolor.Basic.OperatorType.AND:
                            opd0 = operands.Pop();
                            opd1 = operands.Pop();
                            if (IsCanConvertToNumber(opd0.Value) && IsCanConvertToNumber(opd1.Value))
                            {
                                operands.Push(new Operand(OperandType.NUMBER, (ConvertToBoolean(opd1.Value) && ConvertToBoolean(opd0.Value))));
                            }
                            else
                            {
                                return null;//异常
                            }
                            break;
                        case Zenrolor.Basic.OperatorType.OR:
                            opd0 = operands.Pop();
                            opd1 = operands.Pop();
                            if (IsCanConvertToNumber(opd0.Value) && IsCanConvertToNumber(opd1.Value))
                            {
                                operands.Push(new Operand(OperandType.NUMBER, (ConvertToBoolean(opd1.Value) || ConvertToBoolean(opd0.Value))));
                            }
                            else
                            {
                                return null;//异常
                            }
                            break;
                        // A comma pops both operands and pushes copies back in the same order, so
                        // every argument stays on the stack for the call's "(" to gather. Outside
                        // a call, "1,2" leaves two values and Evaluate fails.
                        case Zenrolor.Basic.OperatorType.CA:
                            opd0 = operands.Pop();
                            opd1 = operands.Pop();
                            operands.Push(new Operand(opd1.Type, opd1.Value));
                            operands.Push(new Operand(opd0.Type, opd0.Value));
                            break;
                        case Zenrolor.Basic.OperatorType.END:
                            break;
                        case Zenrolor.Basic.OperatorType.ERR:
                            break;
                    }
                }
            }

            // Succeeds only when exactly one value is left; none or several leave isOk false and
            // return null. The value is whatever the last step stored: a decimal, a bool, a
            // callback result, or, for a lone operand, its text or what OnAccidenceAnalysis set.
            if (operands.Count > 0)
            {
                if(operands.Count == 1)
                {
                    isOk = true;
                    obj = operands.Pop().Value;
                }
            }
            
            return obj;
        }

        #region 内部函数
        /// <summary>
        /// 获得操作符.
        /// </summary>
        /// <param name="exp">表达式串.</param>
        /// <returns> &gt;=0:位置.   &lt;0:无.</returns>
        private int FindOperator(string exp)
        {
            // An empty findOpt means any character listed in m_Operator matches.
            return FindOperator(exp, "");
        }


        /// <summary>
        /// 获得指定的操作符.
        /// </summary>
        /// <param name="exp">表达式串</param>
        /// <param name="findOpt">查找的操作符</param>
        /// <returns></returns>
        private int FindOperator(string exp, string findOpt)
        {
            // filter holds the quote marks (", ' or #) that are currently open; each mark toggles
            // its own entry, and characters are matched only while none is open. In "'a+b'+c" the
            // first "+" is quoted and the result is 5.
            string filter = "";//过滤因子
            string ch = "";

            for (int i = 0; i < exp.Length; i++)
            {
                ch = exp.Substring(i, 1);
                if ("\"'#".Contains(ch))
                {
                    if (filter.Contains(ch))
                    {
                        filter = filter.Remove(filter.IndexOf(ch), 1);
                    }
                    else
                    {
                        filter += ch;
                    }
                }
                if (filter == "")
                {
                    if (findOpt != "")
                    {
                        // findOpt is compared with one character at a time.
                        if (findOpt == ch)
                        {
                            return i;
                        }
                    }
                    else
                    {
                        if (m_Operator.IndexOf(ch) > -1)
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// 表达式是否匹配.
        /// </summary>
        /// <param name="exp">待判断的表达式.</param>
        /// <returns>true:匹配   false:不匹配.</returns>
        private bool IsMatching(string exp)
        {
            // filter holds open quote marks and open "(" characters, and it must be empty at the
            // end. "(a" leaves one "(" and an unclosed quote such as "'abc" leaves the quote mark,
            // so both give false.
            string filter = "";//过滤因子
            string ch = "";

            for (int i = 0; i < exp.Length; i++)
            {
                ch = exp.Substring(i, 1);
                if ("\"'#".Contains(ch))
                {
                    if (filter.Contains(ch))
                    {
                        filter = filter.Remove(filter.IndexOf(ch), 1);
                    }
                    else
                    {
                        filter += ch;
                    }
                }
                // Brackets inside quotes are text, not grouping.
                else if ("()".Contains(ch) && filter.IndexOfAny("\"'#".ToCharArray()) == -1)
                {
                    if (ch == "(")
                    {
                        filter += ch;
                    }
                    else if (ch == ")")
                    {
                        // Each ")" closes one earlier "(".
                        if (filter.Contains("("))
                        {
                            filter = filter.Remove(filter.IndexOf("("),1);//绊脚石 去除
                        }
                    }
                }
            }
            return filter == "";
        }

        /// <summary>
        /// 操作数类型.
        /// </summary>
        /// <param name="opd">操作数值.</param>
        /// <returns>操作数类型.</returns>
        private OperandType ConvertOperand(string opd)
        {
            // Checks in order: any "(" means FUNC, then text decimal.TryParse accepts in the
            // current culture, then text DateTime.TryParse accepts, and otherwise STRING. "3" is
            // therefore NUMBER before the date test runs.
            if (opd.IndexOf("(") > -1)
            {
                return OperandType.FUNC;
            }
            else if (IsNumber(opd))
            {
                return OperandType.NUMBER;
            }
            else if (IsDate(opd))
            {
                return OperandType.DATE;
            }
            else
            {
                return OperandType.STRING;
            }
        }

        /// <summary>
        /// 转换为操作符类型.
        /// </summary>
        /// <param name="opt">操作符.</param>
        /// <param name="isDyadicOperator">是否是双目操作符.</param>
        /// <returns>操作符类型.</returns>
        private OperatorType ConvertOperator(string opt, bool isDyadicOperator)
        {
            // isDyadicOperator selects the binary meaning. Without a left operand only "+" and "-"
            // have a unary meaning, "!" is NOT either way, and the rest map to ERR. The empty
            // string maps to END only in the binary reading.
            switch (opt)
            {
                case "!":
                    return OperatorType.NOT;
                case "+":
                    return isDyadicOperator ? OperatorType.ADD : OperatorType.PS;
                case "-":
                    return isDyadicOperator ? OperatorType.SUB : OperatorType.NS;
                case "*":
                    return isDyadicOperator ? OperatorType.MUL : OperatorType.ERR;
                case "/":
                    return isDyadicOperator ? OperatorType.DIV : OperatorType.ERR;
                case "%":
                    return isDyadicOperator ? OperatorType.MOD : OperatorType.ERR;
                case "<":
                    return isDyadicOperator ? OperatorType.LT : OperatorType.ERR;
                case ">":
                    return isDyadicOperator ? OperatorType.GT : OperatorType.ERR;
                case "<=":
                    return isDyadicOperator ? OperatorType.LE : OperatorType.ERR;
                case ">=":
                    return isDyadicOperator ? OperatorType.GE : OperatorType.ERR;
                case "<>":
                    return isDyadicOperator ? OperatorType.UT : OperatorType.ERR;
                case "=":
                    return isDyadicOperator ? OperatorType.ET : OperatorType.ERR;
                case "&":
                    return isDyadicOperator ? OperatorType.AND : OperatorType.ERR;
                case "|":
                    return isDyadicOperator ? OperatorType.OR : OperatorType.ERR;
                case ",":
                    return isDyadicOperator ? OperatorType.CA : OperatorType.ERR;
                case "":
                    return isDyadicOperator ? OperatorType.END:OperatorType.ERR;
                default:
                    return OperatorType.ERR;//无效的操作符
            }
        }

        /// <summary>
        /// 获得运算符是否是二目运算符.
        /// </summary>
        /// <param name="tokens">数值栈(操作数).</param>
        /// <param name="operators">操作符栈.</param>
        /// <param name="currentOpd">当前操作数值.</param>
        /// <returns>true:是二目运算符   false:不是二目运算符.</returns>
        private bool IsDyadicOperator(ref Stack<Object> tokens, ref Stack<Operator> operators, string currentOpd)
        {
            // Decides from the left context: text before the operator, or a ")" just emitted,
            // means a left operand exists, and empty output means none. An operand on top counts
            // only when the pending operator is not "(": in "1*(+3)" the 1 sits outside the group,
            // so "+" is unary PS.
            if (currentOpd != "")
            {
                return true;
            }
            if (tokens.Count == 0)
            {
                return false;
            }
            Object obj = tokens.Peek();
            if (obj is Operand)
            {
                if (operators.Peek().Type != OperatorType.LB)
                {
                    return true;
                }
                return false;
            }
            else
            {
                if (((Operator)obj).Type == OperatorType.RB)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 调整操作符.
        /// </summary>
        /// <param name="currentOpt">当前操作符.</param>
        /// <param name="currentExp">当前表达式.</param>
        /// <param name="currentOptPos">当前操作符位置.</param>
        /// <param name="adjustOptPos">调整后的操作位置.</param>
        /// <returns>调整后的操作符.</returns>
        private string AdjustOperator(string currentOpt, string currentExp, int currentOptPos, out int adjustOptPos)
        {
            // Only "<" and ">" can start a two-character operator. adjustOptPos points at the last
            // character used, so Parse's cut at adjustOptPos + 1 skips it.
            switch (currentOpt)
            {
                case "<":
                    if (currentExp.Substring(currentOptPos).StartsWith("<="))
                    {
                        adjustOptPos = currentOptPos + 1;
                        return "<=";
                    }
                    if (currentExp.Substring(currentOptPos).StartsWith("<>"))
                    {
                        adjustOptPos = currentOptPos + 1;
                        return "<>";
                    }
                    else
                    {
                        adjustOptPos = currentOptPos;
                        return "<";
                    }
                case ">":
                    if (currentExp.Substring(currentOptPos).StartsWith(">="))
                    {
                        adjustOptPos = currentOptPos + 1;
                        return ">=";
                    }
                    else
                    {
                        adjustOptPos = currentOptPos;
                        return ">";
                    }
                default:
                    adjustOptPos = currentOptPos;
                    return currentOpt;
            }
        }

        /// <summary>
        /// 操作符优先级.
        /// </summary>
        /// <param name="optA">操作符A.</param>
        /// <param name="optB">操作符B.</param>
        /// <returns> &lt;0：A优先级高于B.   =0：A优先级等于B   >0：A优先级低于B.</returns>
        private int OperatorPriority(OperatorType optA, OperatorType optB)
        {
            // Ranks by declaration order in OperatorType. The result is above zero only when optA
            // is declared before optB and the two are not in the same range (MUL to MOD, ADD to
            // SUB, LT to GE, ET to UT); Parse then stacks optA on top, so earlier members bind
            // tighter. Equal types give 0 and a later optA gives -1, and Parse pops in both cases.
            if (optA == optB)
            {
                return 0;
            }
            else if (optA > optB)
            {
                return -1;
            }
            else
            {

                if (optA >= OperatorType.MUL && optA <= OperatorType.MOD && (optB >= OperatorType.MUL && optB <= OperatorType.MOD))
                {
                    return 0;
                }
                if (optA >= OperatorType.ADD && optA <= OperatorType.SUB && (optB >= OperatorType.ADD && optB <= OperatorType.SUB))
                {
                    return 0;
                }
                if (optA >= OperatorType.LT && optA <= OperatorType.GE && (optB >= OperatorType.LT && optB <= OperatorType.GE))
                {
                    return 0;
                }
                if (optA >= OperatorType.ET && optA <= OperatorType.UT && (optB >= OperatorType.ET && optB <= OperatorType.UT))
                {
                    return 0;
                }

                return 1;
            }
        }

        /// <summary>
        /// 是否是数值.
        /// </summary>
        /// <param name="value">待判断数值.</param>
        /// <returns>true:是数值   false:不是数值.</returns>
        private bool IsNumber(object value)
        {
            decimal d;
            // Parses the value's string form in the current culture. A bool, whose text is "True"
            // or "False", is therefore not a number, and neither is null, whose text is empty.
            return decimal.TryParse(System.Convert.ToString(value), out d);
        }

        /// <summary>
        /// 是否是日期.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsDate(object value)
        {
            DateTime d;
            // Accepts any text DateTime.TryParse reads in the current culture.
            return DateTime.TryParse(System.Convert.ToString(value), out d);
        }

        /// <summary>
        /// 是否是布尔值.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsBoolean(object value)
        {
            Boolean t = false;
            // Boolean.TryParse accepts "true" or "false" in any letter case, which also covers the
            // string form of a bool value.
            return Boolean.TryParse(System.Convert.ToString(value), out t);
        }

        /// <summary>
        /// 是否能转换为数值型.
        /// </summary>
        /// <param name="value">值.</param>
        /// <returns>true:能转换为数值型   false:不能转换为数值型.</returns>
        private bool IsCanConvertToNumber(object value)
        {
            // Used by NOT, the comparisons and the logic operators, which also take Boolean
            // values; arithmetic checks IsNumber alone.
            return IsNumber(value) || IsBoolean(value);
        }

        /// <summary>
        /// 转换为数值型.
        /// </summary>
        /// <param name="value">待转数值.</param>
        /// <returns>数值型数值.</returns>
        private decimal ConvertToNumber(object value)
        {
            // Text such as "true", which IsCanConvertToNumber accepts, and Boolean values turn
            // into 1 or 0.
            if (IsBoolean(value))
            {
                value = Boolean.Parse(System.Convert.ToString(value));
            }
            // Callers check the value first. Text that is neither a number nor Boolean text would
            // make Convert.ToDecimal throw.
            return System.Convert.ToDecimal(value);
        }

        /// <summary>
        /// 转换为布尔型.
        /// </summary>
        /// <param name="value">待转数值.</param>
        /// <returns>布尔型数值.</returns>
        private bool ConvertToBoolean(object value)
        {
            // A bool is used as it is. Anything else is read as a number, where only zero is
            // false, so "0.0" gives false and "-1" gives true.
            if (value is Boolean)
            {
                return (Boolean)value;
            }
            if (ConvertToNumber(value) != decimal.Zero)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region 事件

        /// <summary>
        /// 查询解析事件
        /// </summary>
        /// <param name="opd">操作数信息(操作数操作符:值)</param>
        /// <returns>true:解析成功将已解析到的操作数压入栈  false:解析失败或没有定制解析规则.本类不进行通知操作:按默认解析方式可以解析操作数</returns>
        public delegate bool AccidenceAnalysis(ref Operand opd);//将字符串转换为判断形式的规则与格式

        /// <summary>
        /// 回调函数
        /// </summary>
        /// <param name="funcName">函数名</param>
        /// <param name="param">函数入参</param>
        /// <param name="isOk">true:成功   false:失败(外部调用解析失败或没有定制 本类不进行通知操作)</param>
        /// <returns>已解析到的操作数</returns>
        public delegate object CallBack(string funcName, object[] param, ref bool isOk);//产生回调函数事件

        /// <summary>
        /// Raised by Parse for STRING operands and for the final operand; with no handler they are
        /// kept as parsed.
        /// </summary>
        public event AccidenceAnalysis OnAccidenceAnalysis;//解析字符串事件

        /// <summary>
        /// Raised by Evaluate at a function's ")". With no handler the call produces no value and
        /// the name stays on the operand stack in its place, so "f(1)" alone evaluates to the name
        /// "f".
        /// </summary>
        public event CallBack OnCallBack;//回调函数事件

        #endregion

    }
}
