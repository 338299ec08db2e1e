/*
 * Wraps a mutable char array as a string type whose indexer starts at 1. It converts to and from
 * string, char, char arrays and encoded bytes. Equality and ordering treat a null reference, a
 * null backing array and a zero-length array all as the empty string. The comparison overloads
 * that take a string convert that side to this type and defer to the DelphiString operators, while
 * concatenation with a string or char goes through string and converts back. The type also reads
 * and writes itself as XML element text, writing empty values as xsi:nil.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PrireTo.Audit
{
    internal sealed partial class DelphiString : ICollection, IXmlSerializable, IEnumerable<char>
    {
        public DelphiString()
        { }

        /// <summary>
        /// Decodes the bytes with the given encoding, or with Encoding.Default when none is passed;
        /// a null byte array leaves the backing array null rather than empty.
        /// </summary>
        public DelphiString(
            [Optional, DefaultParameterValue(null)]
            Encoding aEncoding,
            byte[] aData)
        {
            if (aData != null)
            {
                if (aEncoding == null)
                    aEncoding = Encoding.Default;
                fChars = aEncoding.GetChars(aData, 0, aData.Length);
            }
        }

        /// <summary>
        /// Copies the characters into a new array, so later writes through either instance's
        /// indexer or CharData do not reach the other; a null source, or a source whose array is
        /// null, gives a null backing array.
        /// </summary>
        public DelphiString(DelphiString aOriginal)
        {
            if (!object.ReferenceEquals(aOriginal, null) && aOriginal.fChars != null)
            {
                fChars = new char[aOriginal.fChars.Length];
                Array.Copy(aOriginal.fChars, 0, fChars, 0, fChars.Length);
            }
        }

        /// <summary>
        /// Takes its own copy of the array, so the caller can keep changing the array it passed
        /// without affecting this instance.
        /// </summary>
        public DelphiString(char[] aChars)
        {
            if (aChars != null)
            {
                fChars = new char[aChars.Length];
                Array.Copy(aChars, 0, fChars, 0, aChars.Length);
            }
        }

        /// <summary>
        /// ToCharArray already returns a new array, so no extra copy is needed here.
        /// </summary>
        public DelphiString(string aOriginal)
        {
            if (aOriginal != null)
                fChars = aOriginal.ToCharArray();
        }

        #region Operators

        /// <summary>
        /// Builds a fresh array sized from both Counts, copying Left at offset 0 and Right at
        /// offset Left's Count; for example "ab" + "c" gives a length-3 array with 'c' at index 2.
        /// A null side contributes nothing, and neither operand is changed.
        /// </summary>
        public static DelphiString operator +(DelphiString Left, DelphiString Right)
        {
            DelphiString aResult = new DelphiString();
            aResult.CharData = new char[(Left?.Count ?? 0) + (Right?.Count ?? 0)];
            if (!object.ReferenceEquals(Left, null) && Left.CharData != null)
                System.Array.Copy(Left.CharData, 0, aResult.CharData, 0, Left.CharData.Length);
            if (!object.ReferenceEquals(Right, null) && Right.CharData != null)
                System.Array.Copy(Right.CharData, 0, aResult.CharData, (Left?.Count ?? 0), Right.CharData.Length);
            return aResult;
        }

        /// <summary>
        /// A null DelphiString converts to a null string, which string concatenation treats as
        /// empty; the string result then converts back through the implicit string operator.
        /// </summary>
        public static DelphiString operator +(string Left, DelphiString Right)
        {
            return Left + (string)Right;
        }

        public static DelphiString operator +(DelphiString Left, string aRight)
        {
            return (string)Left + aRight;
        }

        public static DelphiString operator +(DelphiString Left, char aRight)
        {
            return (string)Left + aRight.ToString();
        }

        public static DelphiString operator +(char Left, DelphiString aRight)
        {
            return Left.ToString() + (string)aRight;
        }

        /// <summary>
        /// Compares ordinally, char by char, with no culture rules.
        /// </summary>
        public static bool operator ==(DelphiString Left, DelphiString Right)
        {
            if (object.ReferenceEquals(Left, Right))
                return true;

            char[] aData1 = Left?.CharData;
            char[] aData2 = Right?.CharData;

            if ((aData1?.Length ?? 0) == 0 && (aData2?.Length ?? 0) == 0)
                return true; //All these forms of empty strings equal each other
            if ((aData1?.Length ?? 0) == 0 || (aData2?.Length ?? 0) == 0)
                return false;

            // Both arrays are non-empty here. The loop runs to the longer length, so a length
            // mismatch returns false once the shorter array runs out; for example "ab" against
            // "abc" stops at i = 2.
            for (int i = 0, stop = Math.Max(aData1.Length, aData2.Length) - 1; i <= stop; i++)
            {
                if (i >= aData1.Length)
                    return false;
                if (i >= aData2.Length)
                    return false;
                if (aData2[i] != aData1[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A string and a DelphiString can never be the same object, so this check succeeds only
        /// when both are null; otherwise the string is converted and compared by content.
        /// </summary>
        public static bool operator ==(string Left, DelphiString Right)
        {
            if (object.ReferenceEquals(Left, Right))
                return true;
            return (DelphiString)Left == Right;
        }

        public static bool operator ==(DelphiString Left, string aRight)
        {
            return Left == (DelphiString)aRight;
        }

        public static bool operator !=(DelphiString Left, DelphiString Right)
        {
            return !(Left == Right);
        }

        public static bool operator !=(string Left, DelphiString Right)
        {
            return (DelphiString)Left != Right;
        }

        public static bool operator !=(DelphiString Left, string aRight)
        {
            return Left != (DelphiString)aRight;
        }

        /// <summary>
        /// Orders by char code: an empty or null value sorts before any non-empty one, and a proper
        /// prefix sorts before its extensions. For example "ab" &lt; "abc" is true, and "b" &lt;
        /// "abc" is false because 'b' &gt; 'a' at index 0.
        /// </summary>
        public static bool operator <(DelphiString Left, DelphiString Right)
        {
            if (object.ReferenceEquals(Left, Right))
                return false;

            char[] aData1 = Left?.CharData;
            char[] aData2 = Right?.CharData;

            if ((aData1?.Length ?? 0) == 0 && (aData2?.Length ?? 0) == 0)
                return false; //Empty strings are equal
            if ((aData1?.Length ?? 0) == 0)
                return true;
            if ((aData2?.Length ?? 0) == 0)
                return false;

            for (int i = 0, stop = Math.Max(aData1.Length, aData2.Length) - 1; i <= stop; i++)
            {
                if (i >= aData1.Length)
                    return true; //LHS ran out before RHS, so is a prefix
                if (i >= aData2.Length)
                    return false; //RHS ran out before LHS, so LHS is not smaller
                if (aData1[i] < aData2[i])
                    return true;
                if (aData1[i] > aData2[i])
                    return false;
            }
            return false;
        }

        public static bool operator <(string Left, DelphiString Right)
        {
            return (DelphiString)Left < Right;
        }

        public static bool operator <(DelphiString Left, string aRight)
        {
            return Left < (DelphiString)aRight;
        }

        /// <summary>
        /// Derived as the negation of &gt;, so values equal in content, or both empty, give true.
        /// </summary>
        public static bool operator <=(DelphiString Left, DelphiString Right)
        {
            if (object.ReferenceEquals(Left, Right))
                return true;
            bool Result = Left > Right;
			Result = !Result;
            return Result;
        }

        public static bool operator <=(string Left, DelphiString Right)
        {
            return (DelphiString)Left <= Right;
        }

        public static bool operator <=(DelphiString Left, string aRight)
        {
            return Left <= (DelphiString)aRight;
        }

        public static bool operator >(DelphiString Left, DelphiString Right)
        {
            if (object.ReferenceEquals(Left, Right))
                return false;

            char[] aData1 = Left?.CharData;
            char[] aData2 = Right?.CharData;
            if ((aData1?.Length ?? 0) == 0 && (aData2?.Length ?? 0) == 0)
                return false; //Empty strings are equal
            if ((aData1?.Length ?? 0) == 0)
                return false;
            if ((aData2?.Length ?? 0) == 0)
                return true;

            for (int i = 0, stop = Math.Max(aData1.Length, aData2.Length) - 1; i <= stop; i++)
            {
                if (i >= aData1.Length)
                    return false; //LHS is shorter, so RHS is >
                if (i >= aData2.Length)
                    return true; //RHS is shorter, so LHS is >
                if (aData1[i] < aData2[i])
                    return false;
                if (aData1[i] > aData2[i])
                    return true;
            }
            return false;
        }

        public static bool operator >(string Left, DelphiString Right)
        {
            return (DelphiString)Left > Right;
        }

        public static bool operator >(DelphiString Left, string aRight)
        {
            return Left > (DelphiString)aRight;
        }

        /// <summary>
        /// Derived as the negation of &lt;, so equal or both-empty values give true here as well.
        /// </summary>
        public static bool operator >=(DelphiString Left, DelphiString Right)
        {
            return !(Left < Right);
        }

        public static bool operator >=(string Left, DelphiString Right)
        {
            return (DelphiString)Left >= Right;
        }

        public static bool operator >=(DelphiString Left, string aRight)
        {
            return Left >= (DelphiString)aRight;
        }

        /// <summary>
        /// Wraps the char as a one-character value, so a char can be used wherever a DelphiString
        /// is expected.
        /// </summary>
        public static implicit operator DelphiString(char Value)
        {
            return new DelphiString(new string(Value, 1));
        }

        public static implicit operator DelphiString(string Value)
        {
            return new DelphiString(Value);
        }

        /// <summary>
        /// A null reference gives null, but an instance whose backing array is null gives "", so
        /// this conversion keeps the difference between no object and an empty one.
        /// </summary>
        public static implicit operator string(DelphiString Value)
        {
            if (object.ReferenceEquals(Value, null))
                return null;
            if (Value.fChars == null)
                return "";

            return new string(Value.fChars);
        }

        public static implicit operator DelphiString(char[] Value)
        {
            return new DelphiString(Value);
        }

        /// <summary>
        /// Decodes with Encoding.Default through the byte constructor; a null array gives an
        /// instance whose backing array is null.
        /// </summary>
        public static implicit operator DelphiString(byte[] Value)
        {
            return new DelphiString(null, Value);
        }

        /// <summary>
        /// Returns a copy made through Duplicate, so writing to the result leaves this instance
        /// unchanged. A null reference gives an empty array, while an instance with a null backing
        /// array gives null.
        /// </summary>
        public static explicit operator char[](DelphiString Value)
        {
            if (object.ReferenceEquals(Value, null))
                return new char[0];
            return Value.Duplicate().fChars;
        }

        public static explicit operator byte[](DelphiString Value)
        {
            if (object.ReferenceEquals(Value, null))
                return new byte[0];
            return Value.ToBytes(null);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Falls back to Encoding.Default when no encoding is given; a null backing array gives an
        /// empty byte array rather than null.
        /// </summary>
        public byte[] ToBytes(Encoding aEncoding = null)
        {
            if (aEncoding == null)
                aEncoding = Encoding.Default;
            if (fChars == null)
                return new byte[0];
            return aEncoding.GetBytes(fChars);
        }

        public DelphiString Duplicate()
        {
            return new DelphiString(this);
        }

        /// <summary>
        /// Resizes by allocating a new array and copying the smaller of the old and new lengths.
        /// Growing therefore pads with '\0' and shrinking truncates: "abc" set to 5 becomes
        /// "abc\0\0", and set to 2 becomes "ab". A matching length returns early, so SetLength(0)
        /// on a null backing array leaves it null.
        /// </summary>
        public void SetLength(int aNewLength)
        {
            if ((fChars?.Length ?? 0) == aNewLength)
                return;
            if (fChars == null)
            {
                fChars = new char[aNewLength];
            }
            else
            {
                char[] aTemp = new char[aNewLength];
                int aCopyCount = Math.Min(fChars.Length, aNewLength);
                if (aCopyCount > 0)
                    Array.Copy(fChars, aTemp, aCopyCount);
                fChars = aTemp;
            }
        }
        #endregion

        public override string ToString()
        {
            return (string)this;
        }
        public void CopyTo(Array array, int index)
        {}

        protected XmlSchema GetSchema()
        {
            return null;
        }

        XmlSchema IXmlSerializable.GetSchema()
        {
            return GetSchema();
        }

        /// <summary>
        /// Whichever branch runs, the backing array ends up non-null, and the reader is moved past
        /// the element.
        /// </summary>
        protected void ReadXml(XmlReader reader)
        {
            //This XML protocol does not handle NiL strings; NiL strings are represented as empty strings
            string xsinil = reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance");
            if (!string.IsNullOrEmpty(xsinil) && XmlConvert.ToBoolean(xsinil))
            {
                this.fChars = new char[0];
                reader.Skip();
            }
            else
            {
                char[] aValue = reader.ReadElementString()?.ToCharArray();
                if (aValue != null)
                    this.fChars = aValue;
                else
                    this.fChars = new char[0];
            }
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            ReadXml(reader);
        }

        /// <summary>
        /// Writes an empty value as an xsi:nil attribute on the current element, and anything else
        /// as a CDATA section via the implicit string conversion; ReadXml reads the nil form back
        /// as a zero-length array.
        /// </summary>
        protected void WriteXml(XmlWriter writer)
        {
            if (Count == 0)
                writer.WriteAttributeString("xsi", "nil", "http://www.w3.org/2001/XMLSchema-instance", "true");
            else
                writer.WriteCData(this);
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            WriteXml(writer);
        }

        protected IEnumerator GetEnumerator()
        {
            return SequenceImplementation.GetEnumerator();
        }

        /// <summary>
        /// Substitutes an empty array for a null backing array, so enumeration yields no items
        /// instead of failing.
        /// </summary>
        private char[] SequenceImplementation
        {
            get
            {
                return fChars ?? new char[0];
            }
        }

        public int Count
        {
            get
            {
                return fChars?.Length ?? 0;
            }
        }

        /// <summary>
        /// Indexes from 1: this[1] is fChars[0] and this[Count] is the last character. Index 0
        /// falls outside the array and throws, and any index throws when the backing array is null.
        /// </summary>
        [IndexerName("Chars")]
        public char this[int i]
        {
            get
            {
                return fChars[i - 1];
            }
            set
            {
                fChars[i - 1] = value;
            }
        }

        /// <summary>
        /// Exposes the backing array itself without copying, so the array returned here, or one
        /// assigned here, is shared with this instance; the + operator relies on this to fill its
        /// result in place.
        /// </summary>
        public char[] CharData
        {
            get { return fChars; }
            set { fChars = value; }
        }

        /// <summary>
        /// Returns the instance itself as the lock object; IsSynchronized reports false, since no
        /// member here takes a lock.
        /// </summary>
        protected object SyncRoot
        {
            get
            {
                return this;
            }
        }

        object ICollection.SyncRoot
        {
            get { return SyncRoot; }
        }

        protected bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        bool ICollection.IsSynchronized
        {
            get { return IsSynchronized; }
        }

        IEnumerator<char> IEnumerable<char>.GetEnumerator() => ((SequenceImplementation as IEnumerable<char>).GetEnumerator());

        IEnumerator IEnumerable.GetEnumerator() => ((SequenceImplementation as IEnumerable<char>).GetEnumerator());
    }
}
