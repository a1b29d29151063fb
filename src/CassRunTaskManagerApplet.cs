namespace Welririx.Resources
{
    using System;
    using System.IO;
    using System.Text;
    using System.Xml.Serialization;
    using Welririx.Core;
    using Welririx.Core.BatchProcessing;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Collects data on how the CASS Validation batch job should run.
    /// </summary>
    public class CassRunTaskManagerApplet : ContainedVisualApplet, ITaskApplet
    {
        #region Fields

        /// <summary>
        /// This must match the control ID in CassRunTaskManager.ascx, because FindControl and
        /// GetDecoratedName look the drop-down up by this exact string.
        /// </summary>
        private const string m_CASSVALIDATIONRUNOPTIONDropdownBox = "ddCassValidationRunOption";

        /// <summary>
        /// These are state-value keys. CleanUpStateSettings clears both, so a value saved under one
        /// of them lasts only until cleanup.
        /// </summary>
        private const string m_SVCASSVALIDATIONRUNTASKCONDITION = "CassTaskCondition";
        private const string m_SVCASSVALIDATIONRUNTASKTYPE = "CassTaskType";

        /// <summary>
        /// This is the result code OnValidate returns when the page controls fail validation.
        /// </summary>
        private long INVALID_DATA = 101;

        /// <summary>
        /// This one file name serves as both PageUrl and TaskConfigPageName, so renaming the .ascx
        /// means changing only this string.
        /// </summary>
        private string m_CASSRUNTASKMANAGERAscx = "CassRunTaskManager.ascx";

        private CassTaskCondition _cassTaskCondition = null;
        /// <summary>
        /// This holds the task type passed to the four-argument InitViewEx. InitialLoad compares it
        /// with "Type2" to decide whether to fill the drop-down.
        /// </summary>
        private string _taskType = NullDefault.StringDefault;

        #endregion

        #region Constructor

        public CassRunTaskManagerApplet()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the full page url of the Applet's control, i.e. PagePath/CassRunTaskManager.ascx
        /// </summary>
        protected override string PageUrl
        {
            // This joins the applet's page path and the control file name with a slash, for
            // example "Pages/Cass" gives "Pages/Cass/CassRunTaskManager.ascx".
            get { return PagePath + "/" + m_CASSRUNTASKMANAGERAscx; }
        }

        /// <summary>
        /// Gets/sets the task condition serialized as XML.
        /// </summary>
        public string TaskConfig
        {
            // The getter reads the condition from state rather than from the field, and it
            // overwrites the field with whatever it reads. When no condition is saved it returns
            // an empty string, not an XML document.
            get
            {
                XmlSerializer xs = new XmlSerializer( typeof( CassTaskCondition ) );
                StringBuilder sb = new StringBuilder();
                StringWriter sw = new StringWriter( sb );
                Result r = Result.Success;

                r = GetCassValidationRunStateValue(m_SVCASSVALIDATIONRUNTASKCONDITION, out _cassTaskCondition);

                if (r.IsSuccess && _cassTaskCondition != null)
                {
                    // XmlSerializer writes only public read/write members of CassTaskCondition, so
                    // only those survive the round trip through TaskConfig.
                    xs.Serialize(sw, _cassTaskCondition);
                }
                return sb.ToString();
            }
            // The setter always saves _cassTaskCondition to state. An empty string skips
            // deserialization and saves whatever the field already holds, which may be null or an
            // earlier condition.
            set
            {
                XmlSerializer xs = new XmlSerializer(typeof(CassTaskCondition));
                StringReader sr = null ;

                // Only a non-empty string is deserialized. Malformed XML makes Deserialize throw
                // InvalidOperationException, and nothing here catches it.
                if (value.Length > 0)
                {
                    sr = new StringReader(value);
                    _cassTaskCondition = (CassTaskCondition)xs.Deserialize(sr);
                }
                SaveStateValue(m_SVCASSVALIDATIONRUNTASKCONDITION, _cassTaskCondition);
            }
        }

        /// <summary>
        /// Gets or sets the CassTaskType.
        /// </summary>
        public string CassTaskType
        {
            // This cast assumes only strings are stored under this key. A missing key returns null
            // through the cast.
            get { return (string) GetStateValue(m_SVCASSVALIDATIONRUNTASKTYPE); }
            set { this.SaveStateValue(m_SVCASSVALIDATIONRUNTASKTYPE, value); }
        }

        /// <summary>
        /// Returns the Task Config Page name which will be imported by the step Applet.
        /// </summary>
        public string TaskConfigPageName
        {
            get{ return m_CASSRUNTASKMANAGERAscx; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// This method is provided as a broad interface to allow outside 'caller'.
        /// Interfaces can 'talk to' an applet.
        /// </summary>
        /// <param name="p_Key">Keys are the 'input' data to the view.</param>
        /// <param name="p_Id">Caller-provided ID</param>
        /// <param name="p_sConfig">The serialized task configuration.</param>
        /// <returns>The Welririx Sucess/Fail data object is returned.</returns>
        public Welririx.Core.Result InitViewEx(object p_Key, string p_Id, string p_sConfig)
        {
            Result r = Result.Success;

            // A null config leaves the saved condition untouched. Any non-null string, even an
            // empty one, goes through the TaskConfig setter.
            if (r.IsSuccess && p_sConfig != null)
            {
                this.TaskConfig = p_sConfig;
            }

            // The task config is stored first so that InitialLoad, run from the base InitViewEx,
            // can find the condition in state.
            r += this.InitViewEx(p_Key, p_Id);

            return r;
        }
        
        /// <summary>
        /// The config argument is not used here. TaskConfig is reset to the empty default, so the
        /// condition saved in state is whatever _cassTaskCondition already held.
        /// </summary>
        public Result InitViewEx(object key, string id, string config, string taskType)
        {
            Result r = Result.Success;
            this._taskType = taskType;
            // This must run before the base InitViewEx so that the task type and state are in
            // place when InitialLoad runs.
            this.TaskConfig = NullDefault.StringDefault;
            r += this.InitViewEx(key, id);
            return r;
        }
        /// <summary>
        /// This method is provided to fulfill the ITaskApplet interface.
        /// Interfaces can 'talk to' an applet.
        /// </summary>
        /// <param name="p_Key">Keys are the 'input' data to the view.</param>
        /// <param name="p_Id">Caller-provided ID</param>
        /// <param name="p_sConfig">The serialized task configuration.</param>
        /// <param name="taskKey">The task key</param>
        /// <returns>The Welririx Sucess/Fail data object is returned.</returns>
        public Result InitViewEx(object p_Key, string p_Id, string p_sConfig, int taskKey)
        {
            // The ITaskApplet overload ignores taskKey and sends the call on to the three-argument
            // version.
            return this.InitViewEx(p_Key, p_Id, p_sConfig);
        }

        protected override Result InitialLoad()
        {
            Result r = Result.Success;

            if (r.IsSuccess)
            {
                // The base load runs first so that the page controls exist before SetFieldValues
                // and the drop-down population touch them.
                r += base.InitialLoad();
            }

            // If CassTaskCondition is NOT null, then
            // set the page controls from the CassTaskCondition StateValue...
            if (_cassTaskCondition != null)
            {
                // This assignment replaces the accumulated result, so a failure from
                // base.InitialLoad does not carry past this point when a condition is present.
                r = this.SetFieldValues();
            }
            else
            {
                // ...else start a new CassTaskCondition with a blank run option.
                _cassTaskCondition = new CassTaskCondition();
                r += this.SetCassTaskConditionInitialValues();
            }

            // The drop-down is filled when the saved condition already has a run option, or
            // whenever the task type is anything other than "Type2". The saved run option is set
            // again once the items are there, so that it is shown as selected.
            if ((r.IsSuccess && this._cassTaskCondition.CassValidationRunOption != null && this._cassTaskCondition.CassValidationRunOption != "") ||
                this._taskType != "Type2")
            {   
                r += this.PopulateCassValidationRunOption();
                r += this.SetFieldValues();
            }

            return r;
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            // Both keys are cleared so that a later use of the applet does not pick up the
            // previous task's condition or type.
            this.ClearStateValue(m_SVCASSVALIDATIONRUNTASKCONDITION);
            this.ClearStateValue(m_SVCASSVALIDATIONRUNTASKTYPE);
        }

        public override Result OnValidate()
        {
            Result r = Result.Success;
            // When controls fail validation, state is left unchanged and INVALID_DATA is returned
            // with an empty description.
            if (ValidatePageControls())
                r = GetFieldValues();
            else
                r = new Result(this.INVALID_DATA, ResultSeverity.Error, "");

            return r;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This shows the drop-down and hides lblMessage, then adds one item per
        /// CassValidationRunOption name, in declaration order, with the name used as both text and
        /// value.
        /// </summary>
        private Result PopulateCassValidationRunOption()
        {
            Result r = Result.Success;
            DropDownBox dropDownBox = FindControl(m_CASSVALIDATIONRUNOPTIONDropdownBox) as DropDownBox;
            r += this.SetControlAttribute(m_CASSVALIDATIONRUNOPTIONDropdownBox, "Visible", true);
            r += this.SetControlAttribute("lblMessage", "Visible", false);

            if (dropDownBox != null)
            {
               string[] Names = Enum.GetNames(typeof(CassValidationRunOption));

               foreach (string name in Names)
               {
                  // Items are appended without clearing first, so calling this again on the same
                  // control adds duplicate entries.
                  dropDownBox.Items.Add(new DropDownItem(name, name, NullDefault.StringDefault));
               }
            }
            else
            {
                // A missing drop-down is reported only as a warning, so the caller's result can
                // still count as a success.
                r += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Warning,
                    "Control ddCassValidationRunOption NOT FOUND in PopulateCassValidationRunOption.");
            }
            return r;
        }
        /// <summary>
        /// This sets the out value to null when nothing is stored, and in that case returns a
        /// warning instead of throwing. A stored object of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        private Result GetCassValidationRunStateValue(string p_sValueType, 
            out CassTaskCondition p_objStateValue)
        {
            Result r = Result.Success;
            CassTaskCondition condition = null;
            object stateValue = GetStateValue(p_sValueType);

            if (stateValue != null)
            {
                condition = (CassTaskCondition)stateValue;
            }
            else
            {
                r += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Warning,
                    "StateValue NOT FOUND in GetCassValidationRunStateValue.");
            }

            p_objStateValue = condition;

            return r;
        }

        /// <summary>
        /// This copies the saved run option into the drop-down. It always returns Success, even
        /// when no condition is stored.
        /// </summary>
        private Result SetFieldValues()
        {
            Result r = Result.Success;

            // Retrieve StateValue... 
            _cassTaskCondition = (CassTaskCondition)GetStateValue(m_SVCASSVALIDATIONRUNTASKCONDITION);

            // If CassTaskCondition is NOT null, then
            // set the page controls...
            if (_cassTaskCondition != null)
            {
				// Set page controls...
                this.SetControlValue(this.GetDecoratedName(m_CASSVALIDATIONRUNOPTIONDropdownBox), this._cassTaskCondition.CassValidationRunOption);
            }

            return r;
        }

        /// <summary>
        /// The control value is copied back only when a condition already exists in state. Without
        /// one, nothing is saved and the result stays Success.
        /// </summary>
        private Result GetFieldValues()
        {
            Result r = Result.Success;

            // Retrieve StateValue... 
            _cassTaskCondition = (CassTaskCondition)GetStateValue(m_SVCASSVALIDATIONRUNTASKCONDITION);

            if( _cassTaskCondition != null && ValidatePageControls() )
            {
                // Validate fields on child Applets...
                r = this.ValidateChildApplets();

                // Set interior values...
                if (r.IsSuccess && r.Severity.Equals(ResultSeverity.Success))
                {
                    // Set properties...
                    _cassTaskCondition.CassValidationRunOption = (string)this.GetControlValue(GetDecoratedName(m_CASSVALIDATIONRUNOPTIONDropdownBox));

                    // Save StateValue...
                    this.SaveStateValue(m_SVCASSVALIDATIONRUNTASKCONDITION, _cassTaskCondition);
                }
            }
            return r;
        }

        /// <summary>
        /// This blanks the run option and saves the condition. It reports a warning when no
        /// condition exists.
        /// </summary>
        private Result SetCassTaskConditionInitialValues()
        {
            Result r = Result.Success;

            // If CassTaskCondition is NOT null, then
            // set default values and save CassTaskCondition object...
            if (_cassTaskCondition != null)
            {
                // Set properties to nulls...
                _cassTaskCondition.CassValidationRunOption = NullDefault.StringDefault;

                // Save StateValue...
                this.SaveStateValue(m_SVCASSVALIDATIONRUNTASKCONDITION, _cassTaskCondition);
            }
            else
            {
                r += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Warning,
                    "CassRunConfig is NULL in SetCassTaskConditionInitialValues.");
            }

            return r;
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// These are result codes local to this applet, used as the numeric code in Result objects
        /// raised here.
        /// </summary>
        public struct AppletResultCodes
        {
            public const long NULLComponent = 0;
            public const long FAILEDOperation = 1;
            public const long NULLControl = 2;
            public const long NOTFOUNDControl = 3;
        }

        #endregion
    }
}
