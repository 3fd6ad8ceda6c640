/*
 * Reports field-by-field differences between two objects of the same type using reflection, and
 * formats them as text. DetailedCompare returns a list of Variance records. DifferenceToString
 * joins them one per line and sets its out flag when the list is empty. Start runs both on two
 * hand-built TestClass instances and logs the result as a warning. List fields are compared
 * element by element through a recursive call, so element differences come back under indexed
 * names.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

public class DataComparer:MonoBehaviour {

    void Start(){
        TestClass c = new TestClass();
        c.A = "1";
        c.B = "2";
        c.Lista = new List<string>();
        c.Listb = new List<int>();
        c.Lista.Add("abba");
        c.Lista.Add("dabba");
        c.Listb.Add(1);

        TestClass s = new TestClass();
        s.A = "1";
        s.B = "2";
        s.Lista = new List<string>();
        s.Listb = new List<int>();
        s.Lista.Add("xyzzy");
        s.Lista.Add("xxxxx");
        s.Listb.Add(2);

        bool areEqual;

        // With these values A, B and the list counts all match, so the log shows three entries:
        // "Lista[0].:abba<>xyzzy", "Lista[1].:dabba<>xxxxx" and "Listb[0].:1<>2".
        Debug.LogWarning("Diff between client&server:\n" + DifferenceToString(
            DetailedCompare<TestClass>(c, s),out areEqual));
    }

    /// <summary>
    /// Each variance becomes "Prop:valA&lt;&gt;valB" plus a newline. An empty list gives an empty
    /// string and sets areEqual to true.
    /// </summary>
    public static String DifferenceToString(List<Variance> differences,out bool areEqual){
        string f = string.Empty;

        foreach (var item in differences)
        {
            f += item.Prop + ":" + item.valA + "<>" + item.valB + "\n";
        }

        areEqual = (differences.Count == 0);
        return f;
    }

    public class TestClass
    {
        public string A;
        public string B;
        public List<string> Lista;
        public List<int> Listb;
    }

    public class Variance
    {
        /// <summary> Prop that is being compared </summary>
        public string Prop { get; set; }
        /// <summary> valA of object that is being compared to B </summary>
        public string valA { get; set; }
        /// <summary> valB of object that is being compared to A </summary>
        public string valB { get; set; }
    }

    /// <summary> Compare the public members of two objects.
    /// Returns List of variances </summary>
    /// <param name="val1">Comparison Class A</param>
    /// <param name="val2">Comparison Class B</param>
    /// <returns>List of variances</returns>
    public static List<Variance> DetailedCompare<T>(T val1, T val2)
    {
        List<Variance> variances = new List<Variance>();
        // Primitives and strings are compared directly with Equals and yield at most one variance
        // with an empty Prop. The list branch below prefixes that Prop with the field name and
        // index.
        if (val1.GetType().IsPrimitive || (val1 is String))
        {
            if (val1.Equals(val2) == false)
            {
                //create the list to return
                variances.Add(new Variance() { Prop = string.Empty, valA = val1.ToString(), valB = val2.ToString() });
            }
            return variances;
        }
        else
        {
            //get all variables from class
            FieldInfo[] fi = val1.GetType().GetFields();

            //loop properties
            foreach (FieldInfo p in fi)
            {
                // Only public fields are visited, not properties. Both values are reduced to
                // strings first, with null shown as [null], and a field counts as a variance when
                // those strings differ.
                Variance v = new Variance();
                v.Prop = p.Name;
                var val_1 = p.GetValue(val1);
                // Reading val2's field and the whole list walk sit inside the try. Any exception
                // logs a warning and records the field with whatever values had been filled in by
                // then.
                try
                {
                    var val_2 = p.GetValue(val2);
                    v.valA = val_1 != null ? val_1.ToString() : "[null]";
                    v.valB = val_2 != null ? val_2.ToString() : "[null]";
                    //compare
                    if (v.valA.Equals(v.valB) == false)
                    {
                        //create the list to return
                        variances.Add(v);
                    }
                    else
                    {
                        // This is reached only when the ToString texts match. List<T> does not
                        // override ToString, so two lists of the same type land here and are
                        // compared by count, then per element.
                        if (val_1 is System.Collections.IList)
                        {
                            System.Collections.IList list1 = val_1 as System.Collections.IList;
                            System.Collections.IList list2 = val_2 as System.Collections.IList;
                            // A count mismatch is reported once for the field, e.g. "[2]<>[3]",
                            // and no elements are compared.
                            if (list1.Count != list2.Count)
                            {
                                v.valA = "[" + list1.Count + "]";
                                v.valB = "[" + list2.Count + "]";
                                variances.Add(v);
                            }
                            else
                            {
                                for (int i = 0; i < list1.Count; i++)
                                {
                                    // Each element pair goes through a recursive call, so nested
                                    // objects add their own field names: a differing field X of
                                    // element 0 in Lista becomes "Lista[0].X".
                                    var subvars = DetailedCompare(list1[i], list2[i]);
                                    if (subvars.Count > 0)
                                    {
                                        foreach(Variance subv in subvars)
                                        {
                                            Variance v2 = new Variance()
                                            {
                                                Prop = v.Prop + "[" + i + "]" + "." + subv.Prop,
                                                valA = subv.valA,
                                                valB = subv.valB
                                            };
                                            variances.Add(v2);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogWarning("Could not evaluate field diff for " + p.Name + ": " + ex.ToString());
                    variances.Add(v);
                }
            }
        }
        return variances;
    }
}
