/*
 * Builds an in-memory table of typed rows from CSV text using reflection. The first CSV row names
 * the columns. Each later row becomes a new RowDef whose public fields, matched to column names,
 * are set from the cell text after conversion by field type. A row with a cell that cannot be
 * converted is logged and left out, while the other rows still load. After all rows are read, an
 * optional static PostProcess method on RowDef is called with the finished table, and LoadFromFile
 * feeds the constructor from a Unity Resources text asset.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using BT.GameShared;

/// <summary>
/// RowDef needs a public parameterless constructor because each CSV line starts from new RowDef().
/// Only fields named in the header are then overwritten; the rest keep their constructor values.
/// </summary>
public class DataTable<RowDef> : IEnumerable<RowDef> where RowDef : BaseRow, new()
{
    private List<RowDef> m_data;


    public DataTable(string content)
    {
        // allow empty datatables
        if (content == null)
        {
            m_data = new List<RowDef>();
            // Returning here also skips the PostProcess call at the end, so RowDef's
            // post-processing does not run for an empty table.
            return;
        }


        // Each parsed row is a list of cell strings indexed by column position, and row 0 is read
        // as the header.
        var csvRows = CSV.Parse(content);

        // Allocate memory for the entire data
        m_data = new List<RowDef>(csvRows.Count);

        var columnNames = csvRows[0];
        // Data starts at index 1, past the header. Error messages report i+1, so the first data
        // row is reported as row 2, counting the header as row 1.
        for (int i = 1; i < csvRows.Count; i++)
        {
            // Parse one line of data for csv file
            var csvRowData = csvRows[i];
            var row = new RowDef();

            // The try covers the whole row. A FormatException from any cell skips m_data.Add, so
            // that row object and any fields already set on it are dropped. Other exception types
            // are not caught here.
            try
            {

                // Then move input to the proper row for output
                for (int j = 0; j < csvRowData.Count; j++)
                {
                    // Header names must match public field names exactly, since GetField is
                    // case-sensitive by default. A column with no matching field is ignored.
                    FieldInfo columnInfo = typeof(RowDef).GetField(columnNames[j]);
                    if (columnInfo == null)
                    {
                        continue;
                    }

                    Type fieldType = columnInfo.FieldType;

                    // Nullable numeric fields are handled only when the cell is non-empty. An
                    // empty cell matches no branch and leaves the field null. A plain int with an
                    // empty cell fails both parses and rejects the row.
                    if (fieldType == typeof(int) || (fieldType == typeof(int?) && csvRowData[j].Length > 0))
                    {
                        int value;
                        if (!int.TryParse(csvRowData[j], out value))
                        {
                            // Decimal text falls back to the part before the first '.', so "12.7"
                            // gives 12 and "-3.9" gives -3. No rounding happens.
                            string noDecimals = csvRowData[j].Split('.')[0];
                            if (!int.TryParse(noDecimals, out value))
                            {
                                throw new FormatException(FormatError(columnNames[j], i+1, csvRowData[j], fieldType.Name));
                            }
                        }
                        columnInfo.SetValue(row, value);
                    }
                    else if (fieldType == typeof(uint) || (fieldType == typeof(uint?) && csvRowData[j].Length > 0))
                    {
                        // Unsigned cells get no decimal fallback, so "12.0" or "-1" rejects the
                        // row.
                        uint value;
                        if (!uint.TryParse(csvRowData[j], out value))
                        {
                            throw new FormatException(FormatError(columnNames[j], i+1, csvRowData[j], fieldType.Name));
                        }
                        columnInfo.SetValue(row, value);
                    }
                    else if (fieldType == typeof(long) || (fieldType == typeof(long?) && csvRowData[j].Length > 0))
                    {
                        long value = 0;
                        
                        // Unlike int, an empty long cell is not parsed and stores 0.
                        if (csvRowData[j].Length > 0 && !long.TryParse(csvRowData[j], out value))
                        {
                            string noDecimals = csvRowData[j].Split('.')[0];
                            if (!long.TryParse(noDecimals, out value))
                            {
                                throw new FormatException(FormatError(columnNames[j], i+1, csvRowData[j], fieldType.Name));
                            }
                        }
                        columnInfo.SetValue(row, value);
                    }
                    else if (fieldType == typeof(ulong) || (fieldType == typeof(ulong?) && csvRowData[j].Length > 0))
                    {
                        ulong value;
                        if (!ulong.TryParse(csvRowData[j], out value))
                        {
                            throw new FormatException(FormatError(columnNames[j], i+1, csvRowData[j], fieldType.Name));
                        }
                        columnInfo.SetValue(row, value);
                    }
                    else if (fieldType == typeof(float) || (fieldType == typeof(float?) && csvRowData[j].Length > 0))
                    {
                        float value;
                        // Floats parse with the invariant culture, so '.' is always the decimal
                        // point and ',' a thousands separator: "1,234.5" gives 1234.5, and
                        // exponent forms such as "1e3" are accepted.
                        if (!float.TryParse(csvRowData[j], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                        {
                            throw new FormatException(FormatError(columnNames[j], i+1, csvRowData[j], fieldType.Name));
                        }
                        columnInfo.SetValue(row, value);
                    }
                    else if (fieldType == typeof(double) || (fieldType == typeof(double?) && csvRowData[j].Length > 0))
                    {
                        double value;
                        if (!double.TryParse(csvRowData[j], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                        {
                            throw new FormatException(FormatError(columnNames[j], i+1, csvRowData[j], fieldType.Name));
                        }
                        columnInfo.SetValue(row, value);
                    }
                    else if (fieldType == typeof(string) && csvRowData[j].Length > 0)
                    {
                        // Empty string cells never reach here and match no later branch either, so
                        // the field keeps its initial value.
                        columnInfo.SetValue(row, csvRowData[j]);
                    }
                    else if (fieldType.IsEnum)
                    {
                        // Normal enum
                        if (Enum.IsDefined(fieldType, csvRowData[j]))
                        {
                            // Only exact, case-sensitive member names pass Enum.IsDefined with a
                            // string. Numeric text such as "2" is not a defined name and goes to
                            // the fallback.
                            object value = Enum.Parse(fieldType, csvRowData[j]);
                            columnInfo.SetValue(row, value);
                        }
                        else
                        {
                            // An empty or unknown cell stores whatever non-null value
                            // Fallback.GetFallbackValue returns for the enum type. Only a null
                            // result rejects the row.
                            object fallback = Fallback.GetFallbackValue(fieldType);
                            if (fallback != null)
                            {
                                columnInfo.SetValue(row, fallback);
                            }
                            else
                            {
                                throw new FormatException(FormatError(columnNames[j], i+1, csvRowData[j], fieldType.Name) + " and not Fallback was defined");
                            }
                        }
                    }
                    else if(Nullable.GetUnderlyingType(fieldType) != null && Nullable.GetUnderlyingType(fieldType).IsEnum)
                    {
                        // Nullable enum
                        Type enumType = Nullable.GetUnderlyingType(fieldType);
                        // Nullable enums have no fallback. An empty cell is not a defined name, so
                        // it rejects the row instead of leaving null.
                        if (Enum.IsDefined(enumType, csvRowData[j]))
                        {
                            object value = Enum.Parse(enumType, csvRowData[j]);
                            columnInfo.SetValue(row, value);
                        }
                        else
                        {
                            throw new FormatException(FormatError(columnNames[j], i+1, csvRowData[j], fieldType.Name));
                        }
                    }
                    else if (fieldType == typeof(string[]))
                    {
                        // Entries split on ';' or newline and empty entries are kept: "a;b\nc"
                        // gives three strings, and "a;;b" gives a middle "". An empty cell gives a
                        // zero-length array, not null.
                        char[] delimiters = { ';', '\n' };
                        if (csvRowData[j].Length > 0)
                        {
                            columnInfo.SetValue(row, csvRowData[j].Split(delimiters));
                        }
                        else
                        {
                            columnInfo.SetValue(row, new string[] { });
                        }
                    }
                    else if (fieldType.IsArray && fieldType.GetElementType().IsEnum)
                    {
                        // Enum arrays split like string arrays but have no fallback. One unknown
                        // name, or an empty entry from ";;" or a trailing ';', rejects the whole
                        // row.
                        char[] delimiters = { ';', '\n' };
                        var enumArray = csvRowData[j].Length > 0 ? csvRowData[j].Split(delimiters) : new string[] { };

                        // Array.CreateInstance builds an array of the actual enum element type, so
                        // the field receives an array of its own type rather than object[].
                        var newEnumArray = Array.CreateInstance(fieldType.GetElementType(), enumArray.Length);

                        for (int k = 0; k < enumArray.Length; k++)
                        {
                            if (Enum.IsDefined(fieldType.GetElementType(), enumArray[k]))
                            {
                                newEnumArray.SetValue(Enum.Parse(fieldType.GetElementType(), enumArray[k]), k);
                            }
                            else
                            {
                                throw new FormatException(FormatError(columnNames[j], i+1, csvRowData[j], fieldType.Name));
                            }
                        }

                        columnInfo.SetValue(row, newEnumArray);
                    }
                    else if (fieldType == typeof(List<float>))
                    {
                        if (csvRowData[j].Length > 0)
                        {
                            // Float lists split on ';' only and keep empty entries, so a trailing
                            // ';' fails to parse and rejects the row.
                            string[] data = csvRowData[j].Split(new char[] { ';' });
                            List<float> parsedData = new List<float>(data.Length);
                            for (int k = 0; k < data.Length; k++)
                            {
                                string entry = data[k];
                                float value;
                                if (!float.TryParse(entry, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                                {
                                    throw new FormatException(FormatError(columnNames[j], i+1, entry, "float"));
                                }
                                parsedData.Add(value);
                            }
                            columnInfo.SetValue(row, parsedData);
                        }
                        else
                        {
                            columnInfo.SetValue(row, new List<float>());
                        }
                    }
                    else if (fieldType == typeof(List<int>))
                    {
                        if (csvRowData[j].Length > 0)
                        {
                            char[] delimiters = { ';' };
                            // Int lists drop empty entries: "1;;2;" gives [1, 2].
                            string[] data = csvRowData[j].Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                            List<int> parsedData = new List<int>();
                            for (int k = 0; k < data.Length; k++)
                            {
                                string entry = data[k];
                                int value;
                                if (!int.TryParse(entry,out value))
                                {
                                    throw new FormatException(FormatError(columnNames[j], i+1, entry, "int"));
                                }
                                parsedData.Add(value);
                            }
                            columnInfo.SetValue(row, parsedData);
                        }
                        else
                        {
                            columnInfo.SetValue(row, new List<int>());
                        }
                    }
                    else if (fieldType == typeof(int[]))
                    {
                        if (csvRowData[j].Length > 0)
                        {
                            // Int arrays keep empty entries, so "1;;2" rejects the row where a
                            // List<int> field would accept it.
                            string[] data = csvRowData[j].Split(new char[] { ';' });
                            int[] intData = new int[data.Length];
                            for (int k = 0; k < data.Length; k++)
                            {
                                string entry = data[k];
                                int value;
                                if (!int.TryParse(entry, out value))
                                {
                                    throw new FormatException(FormatError(columnNames[j], i+1, entry, "int"));
                                }
                                intData[k] = value;
                            }
                            columnInfo.SetValue(row, intData);
                        }
                        else
                        {
                            columnInfo.SetValue(row, new int[] { });
                        }
                    }
                    else if (fieldType == typeof(Vector2))
                    {
                        if (csvRowData[j].Length > 0)
                        {
                            // Entries after the second are ignored: "1;2;3" gives (1, 2).
                            string[] curStrData = csvRowData[j].Split(new char[] { ';' });
                            Vector2 tempV = new Vector2();

                            for (int k = 0; k < 2; k++)
                            {
                                // A cell with one value has no second entry, which fails to parse and
                                // rejects the line.
                                var entry = k < curStrData.Length ? curStrData[k] : null;
                                float value;
                                if (!float.TryParse(entry, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                                {
                                    throw new FormatException(FormatError(columnNames[j], i+1, entry, "float"));
                                }

                                if (k == 0)
                                {
                                    tempV.x = value;
                                }
                                else
                                {
                                    tempV.y = value;
                                }
                            }
                            columnInfo.SetValue(row, tempV);
                        }
                        else
                        {
                            columnInfo.SetValue(row, Vector2.zero);
                        }
                    }
                    else if (fieldType == typeof(bool) || (fieldType == typeof(bool?) && csvRowData[j].Length > 0))
                    {
                        // Only the exact texts -1, 0, TRUE and FALSE are accepted, and "-1" and
                        // "TRUE" mean true. Lowercase "true" or "1" rejects the row.
                        if (csvRowData[j] != "-1" && csvRowData[j] != "0" && csvRowData[j] != "TRUE" && csvRowData[j] != "FALSE")
                        {
                            throw new FormatException(FormatError(columnNames[j], i+1, csvRowData[j], fieldType.Name));
                        }
                        bool value = csvRowData[j] == "-1" || csvRowData[j] == "TRUE";
                        columnInfo.SetValue(row, value);
                    }
                    else if (fieldType == typeof(Color) || (fieldType == typeof(Color?) && csvRowData[j].Length > 0))
                    {
                        Color value = new Color();
                        uint hexValue = 0;
                        // The cell is read as bare hexadecimal digits with no "#" or "0x" prefix.
                        // The resulting uint is turned into a Color by FromU32.
                        if (!uint.TryParse(csvRowData[j],NumberStyles.HexNumber,CultureInfo.CurrentCulture,out hexValue))
                        {
                            throw new FormatException(FormatError(columnNames[j], i+1, csvRowData[j], fieldType.Name));
                        }
                        columnInfo.SetValue(row,value.FromU32(hexValue));
                    }

                }

                m_data.Add(row);
            }
            catch (System.FormatException fe)
            {
                // Only the message is logged, and loading continues with the next row.
                Debug.LogError(fe.Message);
            }

        }

        // PostProcess is looked up by name and invoked with a null target. It must therefore be a
        // public static method taking one parameter that accepts this DataTable<RowDef>.
        MethodInfo postProcessor = typeof(RowDef).GetMethod("PostProcess");
        if (postProcessor != null)
        {
            postProcessor.Invoke(null, new object[] { this });
        }
    }

    /// <summary>
    /// Builds the message for each FormatException above. Row is the 1-based row number counting
    /// the header.
    /// </summary>
    static string FormatError(string column, int row, string value, string type) 
    {
        return string.Format("Parsing {0} column \"{1}\" failed on row {2} because \"{3}\" can not be parsed as \"{4}\"", typeof(RowDef).Name, column, row, value, type);
    }

    public static DataTable<RowDef> LoadFromFile(string filename)
    {
        // Resources.Load takes a path relative to a Resources folder, without the file extension.
        TextAsset tableData = Resources.Load<TextAsset>(filename);
        if (tableData == null)
        {
            Debug.LogError("Could not file file: " + filename);
        }
        // A missing file gives an empty table, as null content does.
        string database = tableData != null ? tableData.text : null;
        DataTable<RowDef> dataTable = new DataTable<RowDef>(database);
        return dataTable;
    }

    /// <summary>
    /// Returns the table's own list, not a copy, so adding or removing through it changes the table
    /// and what the enumerators yield.
    /// </summary>
    public List<RowDef> Data { get { return m_data; } }

    public IEnumerator<RowDef> GetEnumerator()
    {
        return Data.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return Data.GetEnumerator();
    }
}
