/*
 * Holds one event row loaded from spreadsheet JSON and decides, through an mXparser expression,
 * whether the event's condition currently holds. After deserialization a positive sheet id
 * replaces id. Initialize then translates the text keys and builds the condition, binding one
 * parser Argument to each ConditionArgument. EvaluateCondition initializes on demand, refreshes
 * argument values, calculates the expression and caches the result in the ExpressionWrapper, which
 * GetCondition and lastEvaluationValue expose. Here, events with no expression or no arguments
 * evaluate true, and helper checks let callers filter by country and argument type.
 */
using Newtonsoft.Json;
using org.mariuszgromada.math.mxparser;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace Drarelin
{
    /// <summary>
    /// stores data loaded from on-line spreadsheet
    /// </summary>
    [Serializable]
    public class GameDataEvent
    {
        public int id;
        public string conditions;
        /// <summary>
        /// Row id from the sheet; -1 means absent, and any positive value overwrites id once
        /// deserialization finishes.
        /// </summary>
        public int idGSheet = -1;
        public int countryId = -1;
        public ActivityName activityId;
        public SchedulerEventType eventType = SchedulerEventType.NULL;
        public SchedulerEventTriggerType triggerType = SchedulerEventTriggerType.NULL;
        public string titleKey;
        public string messageKey;
        public string message2Key;
        public string messageShareKey;
        public string conditionExpr;
        public List<ConditionArgument> args = new List<ConditionArgument>();
        public string title;
        public string message;
        public string message2;
        public string messageShare;
        /// <summary>
        /// Excluded from serialization; InitializeConditions builds it after each load.
        /// </summary>
        [NonSerialized]
        protected ExpressionWrapper condition;
        [NonSerialized]
        public bool seen;
        /// <summary>
        /// True only when a non-empty expression also has at least one argument; otherwise
        /// EvaluateCondition returns true without calculating anything.
        /// </summary>
        protected bool hasConditions;
        protected bool initialized;

        public GameDataEvent()
        {

        }

        public override string ToString()
        {
            return "[GameEventData] id:" + id + " title:" + title;
        }

        public bool CountryFilterMatchesCurrentCountry()
        {
            // A negative countryId means the event applies to every country.
            if (countryId < 0)
            {
                return true;
            }
            return LangService.instance.currentCountryId == countryId;
        }

        #region SERIALIZATION

        /// <summary>
        /// called after deserialized from json text file
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized()]
        internal void OnDeserializedMethod(StreamingContext context)
        {
            // Example: idGSheet 42 sets id to 42, while the default -1 or a 0 keeps the id read
            // from JSON.
            if (idGSheet > 0)
            {
                id = idGSheet;
            }
        }
        #endregion

        public bool isInitialized { get { return initialized; } }

        /// <summary>
        /// calls Translate on all Texts
        /// </summary>
        public virtual void Translate()
        {
            // Title and message keys are translated unconditionally; the optional keys are
            // translated only when non-empty.
            title = titleKey.Translate(TranslationFailDefault.KEY);
            message = messageKey.Translate(TranslationFailDefault.KEY);
            if (!string.IsNullOrEmpty(message2Key))
            {
                message2 = message2Key.Translate(TranslationFailDefault.KEY);
            }
            if (!string.IsNullOrEmpty(messageShareKey))
            {
                messageShare = messageShareKey.Translate(TranslationFailDefault.KEY);
            }
            if (!string.IsNullOrEmpty(message2Key))
            {
                message2 = message2Key.Translate(TranslationFailDefault.NULL);
            }
        }


        public virtual void Initialize()
        {
            // A second call does nothing, so translation and argument binding happen once per
            // instance.
            if (initialized) { return; }
            Translate();
            InitializeConditions();
            // Set only after InitializeConditions, because that method returns early once
            // initialized is true.
            initialized = true;
        }

        protected virtual void InitializeConditions()
        {
            if (initialized) { return; }

            if (!string.IsNullOrEmpty(conditionExpr))
            {
                // Each ConditionArgument gets its own parser Argument, kept in argObject so later
                // value updates reach the expression.
                Argument[] arguments = new Argument[args.Count];
                for (int i = 0, len = arguments.Length; i < len; ++i)
                {
                    ConditionArgument condata = args[i];
                    Argument arg = new Argument(condata.argName);
                    condata.argObject = arg;
                    arguments[i] = arg;
                }
                // The expression text is lowercased and trimmed, and the normalized form is stored
                // back into conditionExpr.
                conditionExpr = conditionExpr.ToLowerInvariant();
                conditionExpr = conditionExpr.Trim();
                ExpressionWrapper newCondition = new ExpressionWrapper("[" + this.GetType().ToString() + " " + conditionExpr + "]", conditionExpr);
                if (condition != null)
                {
                    newCondition.CopyFrom(condition);
                }
                condition = newCondition;
                if (GameController.instance.gameSettings.releaseType == ReleaseType.DEBUG)
                {
                    condition.expression.setVerboseMode();
                }

                // arguments is never null here; an expression with zero arguments leaves
                // hasConditions false.
                if (arguments != null && arguments.Length > 0)
                {
                    condition.expression.addArguments(arguments);
                    hasConditions = true;
                }
            }
            else
            {
                // Without an expression the wrapper holds the constant "1" with a cached result of
                // 1, so lastEvaluationValue reports 1.
                condition = new ExpressionWrapper("[no condition str] id:" + idGSheet + " " + title, "1");
                condition.cachedResult = 1;
                condition.cacheExists = 1;
                hasConditions = false;
            }

        }

        public bool HasCondition()
        {
            return hasConditions;
        }


        public void RefreshArgumentValues()
        {
            // Initializing first ensures argObject is bound before each argument's
            // SetupForEvaluation runs.
            if (!initialized) { Initialize(); }
            foreach (ConditionArgument argument in args)
            {
                argument.SetupForEvaluation();
            }
        }

        public double lastEvaluationValue
        {
            get
            {
                // -1 signals that no result has been cached yet.
                if (condition != null && condition.cacheExists != 0)
                {
                    return condition.cachedResult;
                }
                return -1;
            }
        }

        public virtual bool EvaluateCondition(bool useCachedValue, bool verbose = false)
        {
            // hasConditions is set only by InitializeConditions, so an event that is not
            // initialized is initialized first.
            if (!initialized)
            {
                Debug.LogWarning(this + " is being setup for evaluation without initialization. running init now.");
                Initialize();
            }
            if (!hasConditions)
            {
                return true;
            }
            // A cached result counts as true only when it equals exactly 1, while a fresh
            // calculation counts any non-zero value as true, e.g. 2 is false from cache but true
            // when calculated.
            if (useCachedValue)
            {
                if (condition.cacheExists != 0)
                {
                    return condition.cachedResult == 1;
                }
            }
            // Argument values are refreshed before every fresh calculation so it uses current
            // data.
            RefreshArgumentValues();

            if (verbose)
            {
                Debug.Log("[SchedulerEventData] EvaluateCondition : " + condition.expression.getExpressionString());
            }
            condition.cachedResult = condition.expression.calculate();
            condition.cacheExists = 1;
            return condition.cachedResult == 0 ? false : true;
        }

        public ExpressionWrapper GetCondition()
        {
            return condition;
        }

        #region ARGS

        /// <summary>
        /// Case-sensitive match that sets every argument with this name; argObject is assigned only
        /// in InitializeConditions, so call this after Initialize.
        /// </summary>
        public void SetArgumentValue(string argName, double value)
        {
            foreach (ConditionArgument argument in args)
            {
                if (argument.argName == argName)
                {
                    argument.argObject.setArgumentValue(value);
                }
            }
        }

        public void SetArgumentValue(ConditionArgument arg, double value)
        {
            if (arg == null)
            {
                return;
            }
            arg.argObject.setArgumentValue(value);
        }

        public ConditionArgument GetArgumentByName(string argName)
        {
            foreach (ConditionArgument argument in args)
            {
                // Unlike SetArgumentValue and HasArgument, this lookup ignores case and returns
                // the first match, or null if none matches.
                if (argument.argName.ToLower() == argName.ToLower())
                {
                    return argument;
                }
            }
            return null;
        }

        public bool HasArgument(string argName)
        {
            foreach (ConditionArgument argument in args)
            {
                if (argument.argName == argName)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion


        /// <summary>
        /// True when any argument reads economy player data.
        /// </summary>
        public bool IsEconomyEvent()
        {
            foreach (ConditionArgument argument in args)
            {
                if (argument.dataConditionType == PlayerDataConditionType.Economy)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any argument reads the count of cigarettes not smoked.
        /// </summary>
        public bool NumCigNotSmoked()
        {
            foreach (ConditionArgument argument in args)
            {
                if (argument.dataConditionType == PlayerDataConditionType.NumCigNotSmoked)
                {
                    return true;
                }
            }
            return false;
        }

    }

}
