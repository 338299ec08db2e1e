/*
 * Builds jurisdiction rule objects from the XML text held in JurisdictionData, which the
 * constructor fills once from TJurisdictionLoader. FindAll parses that text again on every call.
 * For each jurisdiction element, it copies the attributes and child elements onto a new
 * TJurisdiction, scaling hour, day and minute counts into TAuditGlobal units. A nested tiers
 * element goes to ParseTiers, which builds the multiday tier list the same way. Any attribute or
 * element name that no branch matches throws, so a new XML field needs its own branch here. The
 * overload that takes a file name ignores it and calls FindAll.
 */
using System;
using System.Collections;
using System.Xml;

namespace PrireTo.Audit
{

	/// <summary>
	/// A Container for a list of jurisdiction objects as loaded from an XML
	/// data file.
	/// </summary>

	internal class TJurisdictionDaoXml
	  : TJurisdictionDao
	{
		// Private Fields

		private TObjectList JurisdictionList;
		/// <summary>
		/// Raw XML text that FindAll parses on each call, so changing it before the next FindAll
		/// changes the result.
		/// </summary>
		public string JurisdictionData;
				
        // -----------------------------------------------------------------
        // FUNCTION:    ParseTiers ()
        //
        // INPUT:       TiersNode [xml node] = The xml node that contains all
        //              the multiday tier entries.
        //
        // RETURNS:     TObjectList [List of tier objects]
        //
        // NOTES:       This function parses the multiday tier part of 
        //              the jurisdiction file.
        // -----------------------------------------------------------------

        private TObjectList ParseTiers(XmlNode tiers)
        {
            // The tier list is marked as owning its tiers, unlike the jurisdiction list that
            // FindAll builds.
            TObjectList result = new TObjectList();
            result.OwnsObjects = true;

            // Every child of the tiers node is treated as one tier, and the child's own element
            // name is never checked.
            XmlNodeList nodes = tiers.ChildNodes;
            // With no children, cnt is -1 and the loop body never runs, so the result is an empty
            // list.
            int cnt = nodes.Count - 1;

            for(int i = 0; i <= cnt; i++)
            {
                XmlNode tier = nodes[i];
                // Any field whose element is absent keeps whatever value the
                // TJurisdictionMultidayTier constructor gives it.
                TJurisdictionMultidayTier newTier = 
                    new TJurisdictionMultidayTier();

                //for each entry in the 'multiday tier'
                XmlNodeList children = tier.ChildNodes;
                // Each child of a tier is one setting, matched by exact, case-sensitive element
                // name.
                int cnt2 = children.Count - 1;

                for (int j = 0; j <= cnt2; j++)
                {
                    XmlNode child = children[j];

                    if (child.Name == "multiday_hours") {
                        // Hour counts are scaled by TAuditGlobal.c1hr. For example, a value of 70
                        // becomes 70 * c1hr.
                        newTier.MultidayHours = __Global.StrToInt(child.InnerText)*TAuditGlobal.c1hr;
                    }
                    else if (child.Name == "multiday_days") {
                        // Day counts are scaled by TAuditGlobal.cDate rather than by c1hr.
                        newTier.MultidayDays = __Global.StrToInt(child.InnerText)*TAuditGlobal.cDate;
                    }
                    else if (child.Name == "multiday_reset_hours") {
                        newTier.MultidayResetHours = __Global.StrToInt(child.InnerText)*TAuditGlobal.c1hr;
                    }
                    else if (child.Name == "multiday_shorter_reset_hours") {
                        newTier.MultidayShorterResetHours = __Global.StrToInt(child.InnerText)*TAuditGlobal.c1hr;
                    }
                    else if (child.Name == "mid_rest_start_hour") {
                        newTier.MiddleRestStartHour = __Global.StrToInt(child.InnerText)*TAuditGlobal.c1hr;
                    }
                    else if (child.Name == "mid_rest_finish_hour") {
                        newTier.MiddleRestFinishHour = __Global.StrToInt(child.InnerText)*TAuditGlobal.c1hr;
                    }
                    else if (child.Name == "mid_rest_hours") {
                        newTier.MiddleRestHours = __Global.StrToInt(child.InnerText)*TAuditGlobal.c1hr;
                    }
                    else if (child.Name == "multiday_reset_if_over") {
                        newTier.IsMultidayResetIfOverHours = __Global.StrToBool(child.InnerText);
                    }
                    else if (child.Name == "multiday_reset_limit_max_count") {
                        // Stored as a plain count with no unit scaling.
                        newTier.ResetLimitMaxCount = __Global.StrToInt(child.InnerText);
                    }
                    else if (child.Name == "multiday_reset_limit_min_days") {
                        newTier.ResetLimitMinDaysSize = __Global.StrToInt(child.InnerText)*TAuditGlobal.cDate;
                    }
                    else if (child.Name == "multiday_reset_required_window_start_hour") {
                        // The reset window start and end hours are stored unscaled, unlike the
                        // other hour fields in this chain.
                        newTier.ResetLimitRequiredWindowStartHour = __Global.StrToInt(child.InnerText);
                    }
                    else if (child.Name == "multiday_reset_required_window_end_hour") {
                        newTier.ResetLimitRequiredWindowEndHour = __Global.StrToInt(child.InnerText);
                    }
                    else if (child.Name == "mid_rest_max_work_hours") {
                        newTier.MidRestMaxWorkHours = __Global.StrToInt(child.InnerText)*TAuditGlobal.c1hr;
                    }
                    else if (child.Name == "mid_rest_alternate_multiday_hours") {
                        newTier.MidRestAlternateMultidayHours = __Global.StrToInt(child.InnerText)*TAuditGlobal.c1hr;
                    }
                    else {
                        // Unknown elements stop the whole parse. FindAll catches this exception
                        // and rethrows it with the jurisdiction name added.
                        throw new Exception("unrecognized element in jurisdiction multiday tier element=" + child.Name + "]");
                    }
                }

                // A tier is added only after every one of its children has parsed.
                result.Add(newTier);
            }

            return result;
        }

		
		/// <summary>
		/// return the object initialized with jurisdictions loaded from file.
		/// </summary>

		public TJurisdictionDaoXml()
		{
			// The list starts empty and unowned. FindAll replaces it with a fresh list on each
			// call.
			JurisdictionList = new TObjectList();
			JurisdictionList.OwnsObjects = false;
			// The XML text is read once here, but nothing is parsed until FindAll runs.
			JurisdictionData = TJurisdictionLoader.Load();
		}
		
		
		/// <summary>
		/// Returns the complete list of jurisdiction objects.
		/// </summary>
		/// <returns></returns>
				
		public override TObjectList FindAll()
		{
            // The clock is checked once per call against a fixed cutoff. The result decides, at
            // the filter below, whether two named jurisdictions are kept.
            bool GetNewTS = __Global.Now() > __Global.EncodeDate(2013, 7, 1);
			// A new list is created on each call, so a list returned earlier is not changed by a
			// later FindAll.
			JurisdictionList = new TObjectList();
			JurisdictionList.OwnsObjects = false;

			XmlDocument jurisdictionDoc = new XmlDocument();
			// With no resolver, external references in the XML text are not fetched during
			// loading.
			jurisdictionDoc.XmlResolver = null;
			{
				// Malformed text makes LoadXml throw, and FindAll then returns no list at all.
				jurisdictionDoc.LoadXml(JurisdictionData);
				// Matches jurisdiction elements at any depth, in document order, and the resulting
				// list keeps that order.
				XmlNodeList jurisdictionNodeList = jurisdictionDoc.GetElementsByTagName("jurisdiction");
				
				int cnt = jurisdictionNodeList.Count - 1;
				for (int i = 0; i <= cnt; i++) {
					TJurisdiction j = new TJurisdiction();
					// Only the attributes name, revision and effective_date are accepted. Any
					// other attribute throws.
					XmlAttributeCollection jurisdictionAttribList = jurisdictionNodeList[i].Attributes;
					IEnumerator en = jurisdictionAttribList.GetEnumerator();
					while (en.MoveNext()) {
						string attribName = (en.Current as XmlNode).Name.ToString();
						string attribValue = (en.Current as XmlNode).Value.ToString();
						// If an unknown attribute comes before name, the error message shows
						// j.Name as it stands at that point, which has not yet been set from the
						// XML.
						if (attribName == "name")
							j.Name = attribValue;
						else if (attribName == "revision")
							j.RevisionName = attribValue;
						else if (attribName == "effective_date")
							j.EffectiveTimestamp = __Global.StrToEsTimestamp(attribValue);
						else
							throw new Exception("unrecognized attribute in jurisdiction [jurisdiction=" + j.Name + "][element=jurisdiction][attribute=" + attribName + "]");
					}
					// Each child element sets one field. Elements that are missing leave the
					// TJurisdiction defaults in place.
					XmlNodeList jurisdictionNodeChildrenList = jurisdictionNodeList[i].ChildNodes;
					int cnt2 = jurisdictionNodeChildrenList.Count - 1;
					for (int i2 = 0; i2 <= cnt2; i2++) {
						XmlNode a = jurisdictionNodeChildrenList[i2];
						// An exact-name chain. Adding a new element means adding a branch before
						// the final throw.
						if (a.Name == "description")
							j.Description = a.InnerText;
						else if (a.Name == "color")
							j.Color = __Global.StrToInt(a.InnerText);
						else if (a.Name == "rest_type")
							j.SetRestTypeFromString(a.InnerText.ToLower());
						else if (a.Name == "full_rest_hours")
							j.MinFullRestSize = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "primary_split_rest_hours")
							j.MinPrimarySplitRestSize = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "split_rest_hours")
							j.MinSplitRestSize = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "splitable_offduty")
							j.SplitableOffDuty = ((__Global.UpperCase(a.InnerText) == "TRUE"));
						else if (a.Name == "max_driving_hours")
							j.MaxDrivingSize = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "max_shift_hours")
							j.MaxShiftSize = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "max_on_duty_hours")
							j.MaxOnDutySize = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "min_short_rest_hours")
							j.MinShortRestSize = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "max_short_rest_work_hours")
							j.MaxShortRestWorkSize = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "short_rest_lookback_log_count")
							j.ShortRestLookbackLogCount = __Global.StrToInt(a.InnerText);
						else if (a.Name == "max_short_rest_lookback_uses")
							j.MaxShortRestLookbackUses = __Global.StrToInt(a.InnerText);
						else if (a.Name == "driving_per_day_hours")
							j.DrivingPerDay = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "on_duty_per_day_hours")
							j.OnDutyPerDay = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "off_duty_per_day_hours")
							j.OffDutyPerDay = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "off_duty_per_day_secondary_rest_size")
							j.OffDutyPerDaySecondaryRestSize = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "off_duty_per_day_primary_rest_size")
							j.OffDutyPerDayPrimaryRestSize = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "off_duty_per_day_min_secondary_rest_size")
							j.OffDutyPerDayMinSecondaryRestSize = __Global.StrToInt(a.InnerText) * 60;
						else if (a.Name == "off_duty_per_day_max_deferral_rest_size")
							j.OffDutyPerDayMaxDeferalRestSize = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "off_duty_per_day_min_two_day_rest_size")
							j.OffDutyPerDayMinTwoDayRest = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "shift_extension_max_hours")
							j.ShiftExtensionSize = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "shift_extension_days_per_cycle")
							j.ShiftExtDaysPerCycle = __Global.StrToInt(a.InnerText);
						else if (a.Name == "shift_extension_uses_per_cycle")
							j.ShiftExtUsesPerCycle = __Global.StrToInt(a.InnerText);
						else if (a.Name == "shift_extension_reset_size")
							j.ShiftExtResetSize = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "shift_extension_days_required_home")
							j.ShiftExtDaysRequiredHome = __Global.StrToInt(a.InnerText);
						else if (a.Name == "shift_extension_can_work_beyond")
							j.ShiftExtCanWorkBeyondExt = ((__Global.UpperCase(a.InnerText) == "TRUE"));
						else if (a.Name == "unbroken_driving_max_hours")
							j.MaxUnbrokenDrivingSize = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "unbroken_driving_min_break_minutes")
							j.MinBreakSize = __Global.StrToInt(a.InnerText) * 60;
						else if (a.Name == "local_log_max_shift_hours")
							j.LocalLogMaxShiftHours = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "is_local_log_jurisdiction")
							j.IsLocalLogJurisdiction = ((__Global.UpperCase(a.InnerText) == "TRUE"));
						else if (a.Name == "break_required_over_local_shift_hours")
							j.BreakRequiredOverLocalShiftHours = ((__Global.UpperCase(a.InnerText) == "TRUE"));
						else if (a.Name == "unbroken_driving_short_hours")
							j.ShortUnbrokenDrivingSize = __Global.StrToInt(a.InnerText) * TAuditGlobal.c1hr;
						else if (a.Name == "unbroken_driving_short_break_minutes")
							j.ShortBreakSize = __Global.StrToInt(a.InnerText) * 60;
						else if (a.Name == "unbroken_driving_allow_onduty_break")
							j.AllowOnDutyBreaks = ((__Global.UpperCase(a.InnerText) == "TRUE")) || ((__Global.UpperCase(a.InnerText) == "1"));
						else if (a.Name == "min_paired_sleeper_size")
							j.MinPairedSleeperSize = __Global.StrToInt(a.InnerText)*TAuditGlobal.c1hr;
						else if (a.Name == "multiday_mandatory_rest_size_in_hours")
							j.MandatoryRestSize = __Global.StrToInt(a.InnerText)*TAuditGlobal.c1hr;
						else if (a.Name == "multiday_mandatory_rest_lookback_days")
							j.MandatoryRestLookback = __Global.StrToInt(a.InnerText)*TAuditGlobal.cDate;
						else if (a.Name == "number_of_multiday_mandatory_rest_periods")
							j.NumberOfMandatoryRestPeriods = __Global.StrToInt(a.InnerText);
						else if (a.Name == "tiers")
						{
							// A tier error is rethrown with the jurisdiction name prefixed. Only
							// the inner message is carried over, not the inner exception itself.
							try
							{
								j.MultidayTiers = ParseTiers(a);
							}
							catch (Exception e)
							{
								throw new Exception("Jurisdiction parsing error [jurisdiction=" + j.Name
													+ "][" + e.Message + "]");
							}
						}
						else
							throw new Exception("unrecognized element in jurisdiction [jurisdiction=" + j.Name + "][element=" + a.Name + "]");
					}

                    // A jurisdiction is kept unless both of these hold: its name is one of the two
                    // listed, and GetNewTS is true. So once the cutoff has passed, those two are
                    // dropped and every other jurisdiction is kept.
                    if (!(j.Name == "US 70:8 2013" || j.Name == "US 60:7 2013")
						|| !GetNewTS)
					{
						JurisdictionList.Add(j);
					}
				}
			}
					
				
			// Returns the new list and also keeps it in JurisdictionList.
			return JurisdictionList;
		}
		
		
		/// <summary>
		/// Returns the list of all jurisdiction objects as defined by filename.
		/// This method is not supported in the XML versoion, it simple calls FindAll().
		/// </summary>
		/// <param name="FileName"></param>
		/// <returns></returns>
		
		public override TObjectList FindAll(string FileName)
		{
			// FileName is ignored, and the result is always built from JurisdictionData.
			return FindAll();
		}
	}
}
