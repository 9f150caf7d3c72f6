/*
 * Defines expression tree nodes. Each node implements IValue and recomputes Value from its
 * children on every read, so changing a Number's Value changes every expression that holds it.
 * ToString renders a fully parenthesized form.
 */
using UnityEngine;
using System;
using System.Linq;

namespace TELVOZO.ExpressionParser
{
    public class Number : IValue
    {
        private double m_Value;
        public Number(double aValue)
        {
            m_Value = aValue;
        }

        public double Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }

        public override string ToString()
        {
            // The concatenation formats the double using the current culture.
            return string.Empty + m_Value;
        }
    }

    public class OperationSum : IValue
    {
        IValue[] m_Values;
        /// <summary>
        /// Flattens nested sums, so OperationSum(a, OperationSum(b, c)) stores [a, b, c]. Because
        /// every sum is already flat when built, one level is enough.
        /// </summary>
        public OperationSum(params IValue[] aValues)
        {
            var list = new System.Collections.Generic.List<IValue>(aValues.Length);
            foreach (IValue v in aValues)
            {
                var s = v as OperationSum;
                if (s == null)
                    list.Add(v);
                else
                    list.AddRange(s.m_Values);
            }
            m_Values = list.ToArray();
        }


        public double Value
        {
            // An empty sum gives 0.
            get { return m_Values.Select(v => v.Value).Sum(); }
        }

        public override string ToString()
        {
            return "( " + String.Join(" + ", m_Values.Select(v => v.ToString()).ToArray()) + " )";
        }
    }

    public class OperationProduct : IValue
    {
        IValue[] m_Values;
        public OperationProduct(params IValue[] aValues)
        {
            // Keeps the given array itself and does not flatten nested products.
            m_Values = aValues;
        }

        public double Value
        {
            // Aggregate without a seed throws InvalidOperationException when there are no
            // operands. For example, 2, 3 and 4 fold to 24.
            get { return m_Values.Select(v => v.Value).Aggregate((v1, v2) => v1 * v2); }
        }

        public override string ToString()
        {
            return "( " + String.Join(" * ", m_Values.Select(v => v.ToString()).ToArray()) + " )";
        }
    }

    public class OperationPower : IValue
    {
        IValue m_Value;
        IValue m_Power;
        public OperationPower(IValue aValue, IValue aPower)
        {
            m_Value = aValue;
            m_Power = aPower;
        }

        public double Value
        {
            // Math.Pow rules apply: a negative base with a fractional power gives NaN, for example
            // (-8)^(1/3).
            get { return Math.Pow(m_Value.Value, m_Power.Value); }
        }

        public override string ToString()
        {
            return "( " + m_Value + "^" + m_Power + " )";
        }
    }

    public class OperationNegate : IValue
    {
        IValue m_Value;
        public OperationNegate(IValue aValue)
        {
            m_Value = aValue;
        }

        public double Value
        {
            get { return -m_Value.Value; }
        }

        public override string ToString()
        {
            return "( -" + m_Value + " )";
        }
    }

    public class OperationReciprocal : IValue
    {
        IValue m_Value;
        public OperationReciprocal(IValue aValue)
        {
            m_Value = aValue;
        }

        public double Value
        {
            // Uses double division, so a zero child gives positive or negative infinity rather
            // than an exception.
            get { return 1 / m_Value.Value; }
        }

        public override string ToString()
        {
            return "( 1/" + m_Value + " )";
        }
    }
}
