/*
 * Evaluates an arithmetic expression held as a string by rewriting the string again and again
 * until only a number is left. ParseExpression picks the innermost bracketed group, and
 * ParseRoundBody reduces it by applying the postfix ^ ~ % first, then * and /, then + and -. The
 * result text is spliced back in place of the group. Every step finds operators through
 * m_operatorList, a list of (character, string index) pairs that GetOPeratorList rebuilds from
 * whichever string was scanned last. It must therefore be rebuilt after each rewrite and before
 * any index lookup. The subclass turns operand text into numbers through ParseSpecStr.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/*
 * @brief : an excersise to caculate unary opoertor and binary operator
 */
public abstract class ExpressionParser
{

    /* const params */
    const string operatorStr = "+-*/^~%";

    /* list */
    public List<OPeratorPair> m_operatorList = new List<OPeratorPair>();

    protected ExpressionParser()
    { 

    }

    /* get the operator index in the current _exp */
    int GetOperatorIndex(char _char)
    {
        // Returns the string index of the first listed entry with this character, or 0 when none
        // matches; 0 stands for not found.
        int opeIdx = 0;

        for(int i = 0; i < m_operatorList.Count; i++)
        {
            if(_char.Equals(m_operatorList[i].m_operator))
            {
                opeIdx = m_operatorList[i].m_index;

                return opeIdx;
            }
        }

        return opeIdx;
    }

    /* get the operator pair from expression strs */
    void GetOPeratorList(string _exp)
    {
        // Replaces m_operatorList with the operators of _exp in left-to-right order. A '-' at the
        // start or right after '(' is a sign, not an operator, so it is left out: "-2*(-3+1)"
        // yields only ('*',2) and ('+',6). A '-' after another operator, as in "2*-3", is still
        // listed, and the binary pass deals with it.
        char[] _chars = _exp.ToCharArray();

        m_operatorList.Clear();

        for (int i = 0; i < _chars.Length; i++)
        {
            //the first char is -
            if (i == 0 && _chars[i].Equals('-'))
            {
                continue;
            }
            //the char is at following "("
            if(i > 0 && _chars[i].Equals('-') && _chars[i-1].Equals('('))
            {
                continue;
            }

            if (IsOPeratorChar(_chars[i]))
            {
                OPeratorPair _opePair = new OPeratorPair(_chars[i], i);
                m_operatorList.Add(_opePair);
            }
        }
    }

    /* is charstr in the operatorstr */
    bool IsOPeratorChar(char _char)
    {
        // Linear search of operatorStr; true for any of its seven characters.
        char[] operaCharArr = operatorStr.ToCharArray();

        for (int i = 0; i < operaCharArr.Length; i++)
        {
            if (operaCharArr[i].Equals(_char))
            {
                return true;
            }
        }

        return false;
    }

    /* is numberic */
    bool IsNumberic(string _exp)
    {
        // True as soon as one character is a digit, without looking at the rest; an empty string
        // gives false.
        char[] charArr = _exp.ToCharArray();

        if(charArr.Length == 0)
        {
            return false;
        }

        for (int i = 0; i < charArr.Length; i++)
        {
            if(charArr[i] >= '0' && charArr[i] <= '9')
            {
                return true;
            }
        }

        return false;
    }

    /* parse the expression */
    public string ParseExpression(string _expre)
    {
        // Returns the final value as text. Example "2*(3+4)": the group from 2 to 6 gives the body
        // "3+4", which is reduced to "7" and spliced in as "2*7". The next pass finds no bracket,
        // so it reduces the whole string to "14"; the list comes back empty and "14" is returned.
        // An input with no operators, such as "(5)", skips the loop and only loses its brackets.
        string _caledRoundBody = string.Empty;

        string _res = _expre;

        GetOPeratorList(_res);

        // Each pass reduces one innermost parenthesised group, or the whole string if none is
        // left, then rescans; it stops once no operator index remains in the list, and brackets
        // still around the number, as from "((1+2))", are dropped.
        while (m_operatorList.Count != 0)
        {
            // _frontRIdx ends as the last '(' before the first ')', and _backRIdx as that ')';
            // both stay 0 when there is no bracket.
            int _frontRIdx = 0;
            int _backRIdx = 0;

            // _leftWave counts the '(' seen. It, not _frontRIdx, decides whether a group was
            // found, because a '(' at index 0 also leaves _frontRIdx at 0.
            int _leftWave = 0;
            int _rightWave = 0;


            char[] _resChar = _res.ToCharArray();

            for (int i = 0; i < _resChar.Length; i++)
            {
                if (_resChar[i] == '(')
                {
                    _frontRIdx = i;
                    _leftWave++;
                }

                if (_resChar[i] == ')')
                {
                    _rightWave++;
                    _backRIdx = i;

                    // Stopping at the first ')' is what makes the group innermost: in "(1+(2*3))"
                    // the scan sees '(' at 0 and 3, stops at the ')' at 7, and takes "2*3".
                    break;
                }
            }

            // Length of the text strictly between the brackets, e.g. 7 - 3 - 1 = 3 in the example
            // above.
            int _length = _backRIdx - _frontRIdx - 1;

            if (_leftWave != 0)
            {
                _caledRoundBody = _res.Substring(_frontRIdx + 1, _length);
            }
            else
            {
                _caledRoundBody = _res;
            }

            // ParseRoundBody rebuilds m_operatorList for the body it works on, so after it returns
            // the list no longer matches _res.
            string _ret = ParseRoundBody(_caledRoundBody);

            // Replaces the group, brackets included, with the result; with no group both indexes
            // are 0 and the whole string is replaced.
            _res = ConcactStrRoundBody(_res, _frontRIdx, _backRIdx, _ret);

            // Rescans the rewritten string. A lone result such as "-2" lists nothing, because a
            // leading '-' is skipped, and that ends the loop.
            GetOPeratorList(_res);
        }

        return _res.Trim('(', ')');
    }

    // A result is written back in plain decimal form: the sign of an exponent (1E-05) would be
    // read as an operator.
    static string ToPlainString(float _num)
    {
        string _str = _num.ToString();
        // The custom format is used only when the default text has an exponent, and it prints up
        // to 45 decimals, so 1E-05 becomes "0.00001".
        return _str.Contains("E") ? _num.ToString("0." + new string('#', 45)) : _str;
    }

    /* parse the operator which has the priority */
    string ParseRoundBody(string _exp)
    {
        // Precedence comes only from the order of the passes, each of which runs until no operator
        // of its set is left. In "1+2*3^" the square goes first ("1+2*9"), then "1+18", then "19".
        // Within a set the leftmost operator goes first, so "8-2-1" gives 5.
        string _res = ParseUnaryOperator(_exp, "^~%");

        _res = ParseBinaryOperator(_res, "*/");

        _res = ParseBinaryOperator(_res, "+-");

        return _res;
    }

    /*
     * parse the unitary operator
     */
    string ParseUnaryOperator(string _exp, string _operator)
    {
        // Handles postfix operators: each acts on the operand text just before it, and the
        // operator character goes away with it. Example "3^+1": '^' at 1 has no operator in front,
        // the operand is "3", and 9 replaces "3^", giving "9+1".
        string _caledRoundBody = string.Empty;

        string _res = _exp;

        GetOPeratorList(_exp);

        while (GetOperator(_operator) != 0)
        {
            int _curIdx = GetOperator(_operator);

            int _frontIdx = GetFrontOperatorFromCur(_curIdx, false);

            char[] _resChars = _res.ToCharArray();

            //get the frontIdx caled string
            if (_frontIdx != 0)
            {
                // The operand lies strictly between the previous operator and this one.
                int _length = _curIdx - _frontIdx - 1;

                _caledRoundBody = _res.Substring(_frontIdx + 1, _length);
            }
            else
            {
                // No operator before it, so the operand is the first _curIdx characters.
                _caledRoundBody = _res.Substring(_frontIdx, _curIdx);
            }

            float _caledNum = ParseSpecStr(_caledRoundBody);

            float _result = 0;

            // '^' squares, '~' takes the square root and '%' divides by 100; Mathf.Sqrt gives NaN
            // for a negative operand.
            if (_resChars[_curIdx].Equals('^'))
            {
                _result = _caledNum * _caledNum;
            }
            else if (_resChars[_curIdx].Equals('~'))
            {
                _result = Mathf.Sqrt(_caledNum);
            }
            else if (_resChars[_curIdx].Equals('%'))
            {
                _result = _caledNum / 100;
            }

            _caledRoundBody = ToPlainString(_result);

            int _backIdx = 0;
            // _backIdx points just past the operator and stays 0 when the operator is the last
            // character, so "2+3^" keeps "2+" and appends "9".
            if (_curIdx + 1 <= _resChars.Length - 1)
            {
                _backIdx = _curIdx + 1;
            }

            // ConcactStr keeps the front operator and everything from _backIdx on, so the operand
            // and this operator are replaced by the result.
            _res = ConcactStr(_res, _frontIdx, _backIdx, _caledRoundBody);

            //update the operator list
            GetOPeratorList(_res);
        }

        return _res;
    }

    /*
     * parse the binary operatior
     */
    public string ParseBinaryOperator(string _exp, string _operator)
    {
        // Reduces every operator in _operator, leftmost first, by evaluating left op right and
        // splicing the result over both operands. The operand bounds come from the neighbouring
        // entries in m_operatorList. A missing neighbour is signalled by 0 and means the start or
        // the end of the string.
        string _cuttingFront = string.Empty;
        string _cuttingBack = string.Empty;

        string _res = _exp;

        bool _isNegSign = false;

        GetOPeratorList(_exp);

        while (GetOperator(_operator) != 0)
        {
            char[] _resChars = _res.ToCharArray();

            //now operator index
            int _curIdx = GetOperator(_operator);

            // A '-' straight after the operator belongs to the right operand, e.g. "2*-3", so the
            // search for the next operator skips one more list entry.
            _isNegSign = _curIdx + 1 <= _resChars.Length - 1 && _resChars[_curIdx + 1] == '-';

            //cut the string
            if (_curIdx != 0)
            {
                int _frontIdx = GetFrontOperatorFromCur(_curIdx, false);

                if (_frontIdx != 0)
                {
                    int _frontLength = _curIdx - _frontIdx - 1;
                    _cuttingFront = _res.Substring(_frontIdx + 1, _frontLength);
                }
                else
                {
                    _cuttingFront = _res.Substring(_frontIdx, _curIdx);
                }

                // With _isNegSign the back search skips the '-' right after this operator. In
                // "5*-2", '*' is at 1 and the list is ('*',1),('-',2); skipping both leaves no
                // next entry, so the right operand runs to the end as "-2" and the result is
                // "-10".
                int _backIdx = GetBackOperatorFromCur(_curIdx, _isNegSign);

                if (_backIdx != 0)
                {
                    int _backLength = _backIdx - _curIdx - 1;
                    _cuttingBack = _res.Substring(_curIdx + 1, _backLength);
                }
                else
                {
                    // No operator after it, so the right operand runs to the end of the string.
                    int _backLength = _resChars.Length - _curIdx - 1;
                    _cuttingBack = _res.Substring(_curIdx + 1, _backLength);
                }

                float _leftNum = ParseSpecStr(_cuttingFront);

                float _rightNum = ParseSpecStr(_cuttingBack);

                float _result = 0;

                if (_resChars[_curIdx].Equals('*'))
                {
                    _result = _leftNum * _rightNum;
                }
                else if (_resChars[_curIdx].Equals('/'))
                {
                    // Division follows float rules, so a zero right operand gives an infinity or
                    // NaN rather than an exception.
                    _result = _leftNum / _rightNum;
                }
                else if (_resChars[_curIdx].Equals('+'))
                {
                    _result = _leftNum + _rightNum;
                }
                else if (_resChars[_curIdx].Equals('-'))
                {
                    _result = _leftNum - _rightNum;
                }

                string _ret = ToPlainString(_result);

                // Keeps the text up to and including the front operator and from the back operator
                // on: "1+2*3" with '*' at 3, front 1 and back 0 becomes "1+6".
                _res = ConcactStr(_res, _frontIdx, _backIdx, _ret);

                // Rescans so that the next GetOperator sees the shifted indexes.
                GetOPeratorList(_res);
            }
        }

        return _res;
    }

    /*
     * get the highest priority operator
     */
    int GetOperator(string _operator)
    {
        // Returns the string index of the leftmost listed operator that belongs to _operator, or 0
        // when there is none; callers loop while the result is nonzero.
        int _idx = 0;

        char[] _operatorChars = _operator.ToCharArray();

        //maybe is cutting string, and the first idx is 0, return after the judge
        if (m_operatorList.Count == 1 && m_operatorList[0].m_index == 0)
        {
            // A list holding only an entry at index 0 gives 0 at once, so the callers' loops stop.
            return _idx;
        }

        for (int i = 0; i < m_operatorList.Count; i++)
        {
            //the head make
            if (m_operatorList[i].m_operator.Equals('-') && m_operatorList[i].m_index == 0)
            {
                // A '-' at index 0 is the sign of the first number, not an operator.
                continue;
            }

            for (int j = 0; j < _operatorChars.Length; j++)
            {
                if (m_operatorList[i].m_operator.Equals(_operatorChars[j]))
                {
                    _idx = m_operatorList[i].m_index;

                    return _idx;
                }
            }
        }

        return _idx;
    }

    /*
     * contact the string
     */
    string ConcactStr(string _res, int frontIdx, int backIdx, string addStr)
    {
        // Splices addStr between a kept prefix and a kept suffix. The prefix is _res up to and
        // including frontIdx, the suffix starts at backIdx, and 0 on either side drops that part;
        // ("8-2-1", 0, 3, "6") gives "6-1".
        string _str = string.Empty;

        if (frontIdx == 0 && backIdx != 0)
        {
            _str = addStr + _res.Substring(backIdx);
        }
        else if (frontIdx != 0 && backIdx == 0)
        {
            _str = _res.Substring(0, frontIdx + 1) + addStr;
        }
        else if (frontIdx != 0 && backIdx != 0)
        {
            _str = _res.Substring(0, frontIdx + 1) + addStr + _res.Substring(backIdx);
        }
        else
        {
            _str = addStr;
        }

        return _str;
    }
    /*
     * contact the string
     */
    string ConcactStrRoundBody(string _res, int frontIdx, int backIdx, string addStr)
    {
        // Same splice as ConcactStr, but the characters at frontIdx and backIdx are brackets and
        // are dropped as well: ("2*(3+4)", 2, 6, "7") gives "2*7".
        string _str = string.Empty;

        if (frontIdx == 0 && backIdx != 0)
        {
            _str = addStr + _res.Substring(backIdx + 1);
        }
        else if (frontIdx != 0 && backIdx == 0)
        {
            _str = _res.Substring(0, frontIdx) + addStr;
        }
        else if (frontIdx != 0 && backIdx != 0)
        {
            _str = _res.Substring(0, frontIdx) + addStr + _res.Substring(backIdx + 1);
        }
        else
        {
            _str = addStr;
        }

        return _str;
    }

    /*
     * get the operator multiply or division
     */
    int GetOperatorMultiOrDiv()
    {
        // String index of the first listed '*' or '/', or 0 if there is none.
        int _idx = 0;

        for (int i = 0; i < m_operatorList.Count; i++)
        {
            if (m_operatorList[i].m_operator.Equals('*') || m_operatorList[i].m_operator.Equals('/'))
            {
                _idx = m_operatorList[i].m_index;

                return _idx;
            }
        }

        return _idx;
    }

    /*
     * get the operator add or sub
     */
    int GetOperatorAddOrSub()
    {
        // String index of the first listed '+' or '-', or 0 if there is none; a leading sign never
        // reaches the list, so it is never returned.
        int _idx = 0;

        for (int i = 0; i < m_operatorList.Count; i++)
        {
            if (m_operatorList[i].m_operator.Equals('+') || m_operatorList[i].m_operator.Equals('-'))
            {
                _idx = m_operatorList[i].m_index;

                return _idx;
            }
        }

        return _idx;
    }

    /**
    *  get the front operator from current operator
    */
    int GetFrontOperatorFromCur(int _curOperatorIdx,bool isNegSign)
    {
        // Finds the list position of the entry at string index _curOperatorIdx, steps back one
        // position (two with isNegSign) and returns that entry's string index. Stepping before the
        // start returns 0. For the list ('+',1),('*',3) and current index 3 the result is 1.
        int _frontOpertorIdx = 0;

        for (int i = 0; i < m_operatorList.Count; i++)
        {
            if (m_operatorList[i].m_index == _curOperatorIdx)
            {
                _frontOpertorIdx = i;
            }
        }

        if ((_frontOpertorIdx = _frontOpertorIdx - 1) < 0)
        {
            return 0;
        }

        if (isNegSign)
        {
            if ((_frontOpertorIdx = _frontOpertorIdx - 1) < 0)
            {
                return 0;
            }
        }

        _frontOpertorIdx = m_operatorList[_frontOpertorIdx].m_index;

        return _frontOpertorIdx;
    }

    /**
    *  get the back operator from current operator
    */
    int GetBackOperatorFromCur(int _curOperatorIdx,bool isNegSign)
    {
        // Mirror of GetFrontOperatorFromCur: it steps forward one position, or two with isNegSign
        // to pass a sign after the operator, and returns 0 when that runs off the end of the list.
        int _backOperatorIdx = 0;

        for (int i = 0; i < m_operatorList.Count; i++)
        {
            if (m_operatorList[i].m_index == _curOperatorIdx)
            {
                _backOperatorIdx = i;
            }
        }

        if ((_backOperatorIdx = _backOperatorIdx + 1) >= m_operatorList.Count)
        {
            return 0;
        }

        if (isNegSign)
        {
            if ((_backOperatorIdx = _backOperatorIdx + 1) >= m_operatorList.Count)
            {
                return 0;
            }
        }

        _backOperatorIdx = m_operatorList[_backOperatorIdx].m_index;


        return _backOperatorIdx;
    }

    /* operator pair */
    public class OPeratorPair
    {
        /// <summary>
        /// m_index is a position in the string the list was built from, so a pair is out of date as
        /// soon as that string is rewritten.
        /// </summary>
        public OPeratorPair(char _char, int _idx)
        {
            m_operator = _char;
            m_index = _idx;
        }

        public char m_operator;
        public int m_index;

    }

    /* virtual method */
    protected abstract float ParseSpecStr(string _str);
}
