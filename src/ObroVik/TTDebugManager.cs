/*
 * Lets a debug panel tune the live copy of the general data. Typed text reaches SetParam, which
 * finds the field by reflection, parses the text for the field's type, writes it and redraws that
 * field's row. Step, Save and Load turn values into invariant-culture text and pass them through
 * SetParam as well. Rows are found again by name, so the names AddRow gives must match the ones
 * RefreshRow looks up.
 */
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace ObroVik
{
    /// <summary>
    /// Debug panel back end: edits the fields of currentGeneralData by name from text, and keeps
    /// named setups of all fields in TTPlayerPrefs.
    /// </summary>
    public class TTDebugManager : MonoBehaviour
    {
        public GameObject paramsContent;

        TTDataHolder dataHolder;

        /// <summary>
        /// The copy must come before BuildRows, because the rows show values read from
        /// currentGeneralData.
        /// </summary>
        void Awake()
        {
            dataHolder = FindObjectOfType<TTDataHolder>();
            dataHolder.currentGeneralData.CopyFrom(dataHolder.generalData);
            BuildRows();
        }

        /// <summary>
        /// GetFields without flags returns only public fields, so private fields are never shown,
        /// saved or loaded.
        /// </summary>
        FieldInfo[] Fields
        {
            get { return typeof(ScriptableGeneralData).GetFields(); }
        }

        /// <summary>
        /// Text that does not parse as the field's type changes nothing.
        /// </summary>
        public void SetParam(string name, string text)
        {
            // A name that matches no public field returns before anything is written.
            FieldInfo field = typeof(ScriptableGeneralData).GetField(name);
            if (field == null)
                return;

            object value = Parse(field.FieldType, text);
            if (value == null)
                return;

            dataHolder.currentGeneralData.SetField(name, value);
            RefreshRow(field);
        }

        public void IncreaseParam(string name)
        {
            Step(name, 1);
        }

        public void DecreaseParam(string name)
        {
            Step(name, -1);
        }

        /// <summary>
        /// Ints step by 1, floats by 0.1.
        /// </summary>
        void Step(string name, int sign)
        {
            // Stepping goes through text, so the new value takes the same parse, write and redraw
            // path as typed input: an int of 3 becomes "4". Fields that are neither int nor float
            // are left alone.
            FieldInfo field = typeof(ScriptableGeneralData).GetField(name);
            if (field == null)
                return;

            object value = field.GetValue(dataHolder.currentGeneralData);
            if (value is int)
                SetParam(name, Format((int)value + sign));
            else if (value is float)
                SetParam(name, Format((float)value + sign * 0.1f));
        }

        public void Save(string setup)
        {
            // Each field is stored as text under its own key from SetupKey.
            foreach (FieldInfo field in Fields)
                TTPlayerPrefs.SetString(SetupKey(setup, field), Format(field.GetValue(dataHolder.currentGeneralData)));
        }

        /// <summary>
        /// Fields never saved under this setup keep their values.
        /// </summary>
        public void Load(string setup)
        {
            // A key that was never saved reads as an empty string. Each value goes through
            // SetParam, so it is parsed for the field's type and its row is redrawn.
            foreach (FieldInfo field in Fields)
                SetParam(field.Name, TTPlayerPrefs.GetString(SetupKey(setup, field), string.Empty));
        }

        static string SetupKey(string setup, FieldInfo field)
        {
            return "DebugSetup_" + setup + "_" + field.Name;
        }

        /// <summary>
        /// Parsing uses the invariant culture, as Format does, so saved text such as "0.5" reads
        /// back the same on any device locale. Bool accepts "True" or "false" in any letter case.
        /// Any other type gets null, so fields of that type can never be set here.
        /// </summary>
        static object Parse(Type type, string text)
        {
            if (type == typeof(bool))
            {
                bool b;
                return bool.TryParse(text, out b) ? (object)b : null;
            }
            if (type == typeof(int))
            {
                int i;
                return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? (object)i : null;
            }
            if (type == typeof(float))
            {
                float f;
                return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? (object)f : null;
            }
            if (type == typeof(string))
                return text;
            return null;
        }

        static string Format(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        #region Rows

        /// <summary>
        /// One row per field: a header row before a [Header] field, a toggle row for a bool and a
        /// free text row for the rest. The label is the field name, or its [DebugText].
        /// </summary>
        void BuildRows()
        {
            // With no content object there are no rows, and RefreshRow returns early for the same
            // reason.
            if (paramsContent == null)
                return;

            foreach (FieldInfo field in Fields)
            {
                HeaderAttribute header = field.GetCustomAttribute<HeaderAttribute>();
                if (header != null)
                    AddRow(dataHolder.headerPrefab, "Header" + field.Name, header.header);

                DebugTextAttribute debugText = field.GetCustomAttribute<DebugTextAttribute>();
                string label = debugText != null ? debugText.text : field.Name;

                if (field.FieldType == typeof(bool))
                {
                    GameObject row = AddRow(dataHolder.paramTogglePrefab, "TogglePanel" + field.Name, label);
                    // The row is filled before its listener is added, so setting the toggle's
                    // starting value does not fire onValueChanged into the controller.
                    RefreshRow(field);
                    row.GetComponentInChildren<Toggle>(true).onValueChanged.AddListener(row.GetComponent<TogglePanelController>().ToggleValueChanged);
                }
                else
                {
                    GameObject row = AddRow(dataHolder.paramFreePrefab, "FreeParamPanel" + field.Name, label);
                    RefreshRow(field);
                    row.GetComponentInChildren<InputField>(true).onEndEdit.AddListener(row.GetComponent<FreeParamPanelController>().ValueChanged);
                }
            }
        }

        GameObject AddRow(GameObject prefab, string name, string label)
        {
            // The row is parented under paramsContent, and RefreshRow later finds it by this name.
            // The label goes to the first Text in the row, inactive ones included.
            GameObject row = Instantiate(prefab, paramsContent.transform);
            row.name = name;
            row.GetComponentInChildren<Text>(true).text = label;
            return row;
        }

        /// <summary>
        /// Shows the field's current value in its row, if the row exists.
        /// </summary>
        void RefreshRow(FieldInfo field)
        {
            if (paramsContent == null)
                return;

            object value = field.GetValue(dataHolder.currentGeneralData);
            // Transform.Find matches direct children by name. Only bool fields get toggle rows, so
            // the bool cast holds.
            Transform toggleRow = paramsContent.transform.Find("TogglePanel" + field.Name);
            if (toggleRow != null)
                toggleRow.GetComponentInChildren<Toggle>(true).isOn = (bool)value;

            Transform freeRow = paramsContent.transform.Find("FreeParamPanel" + field.Name);
            if (freeRow != null)
                freeRow.GetComponentInChildren<InputField>(true).text = Format(value);
        }

        #endregion
    }
}
