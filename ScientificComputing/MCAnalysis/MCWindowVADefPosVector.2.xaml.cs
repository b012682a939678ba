/*
 * Runs a WPF dialog that defines position vectors from three component expressions in a chosen
 * coordinate system. The constructor copies the caller's scalar, matrix, function and VA element
 * lists into local lists, and all edits go to those local lists. The Set action builds a vector
 * from the text boxes in getDataItem and checks it. symbolicActionWorker then evaluates it on a
 * background task and hands the result back through the Dispatcher to
 * showSymbolicActionWorkerResult, which stores it. Apply and OK write the local state back to the
 * caller, or, when an existing vector was passed in, copy the last evaluated result into that
 * vector.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using System.ComponentModel;

namespace MCAnalysis
{
	public partial class MCWindowVADefPosVector : Window
	{
		/// <summary>
		/// Carries the vector to the worker and the outcome back. The defaults UNDEF and an empty
		/// excStr let showSymbolicActionWorkerResult tell a plain error code from a caught
		/// exception.
		/// </summary>
		private class MCSymbolicObjPassed
		{
			public VAPosVector vaVector;
			public VAPosVector.VAVectorError	rc;
			public string excStr;

			public MCSymbolicObjPassed()
			{
				vaVector = null;
				rc = VAPosVector.VAVectorError.UNDEF;
				excStr = string.Empty;
			}
		}

		/// <summary>
		/// True when the constructor received an existing vector. The dialog then edits only that
		/// vector, leaves the caller's lists alone, and collects results in memPosVector.
		/// </summary>
		private bool isExclusive { get; set; }

		/// <summary>
		/// The caller's lists, changed only by Apply or OK in non-exclusive mode.
		/// </summary>
		private List<MCScalar> pOrgScalarList;
		private List<MCMat> pOrgMatList;
		private List<MCFct> pOrgFctList;
		private List<VAElement> pOrgVAList;

		/// <summary>
		/// Working copies filled in the constructor, so Cancel can discard every edit by clearing
		/// them.
		/// </summary>
		private List<MCScalar> localScalarList;
		private List<MCMat> localMatList;
		private List<MCFct> localFctList;
		private List<VAElement> localVAList;

		/// <summary>
		/// Kept in step with comboBoxCoordSys.Items: combo index i refers to
		/// vaCoordSysComboList[i], so both must always be appended together.
		/// </summary>
		private List<VACoordSys> vaCoordSysComboList;

		/// <summary>
		/// Set by Apply so that Window_Closing reports DialogResult true even when the window is
		/// closed without OK.
		/// </summary>
		private bool dialogDataChanged;

		private MCOptions mcOpt;

		/// <summary>
		/// Built over the caller's lists in the constructor and rebuilt over the local lists by
		/// every non-draft getDataItem call; symbolicActionWorker uses whichever instance was
		/// assigned last.
		/// </summary>
		private MCExpressionEval mcExpressionEval;

		/// <summary>
		/// vaPosVector is the vector on display, which in exclusive mode is the caller's object.
		/// memPosVector holds the last successful evaluation in exclusive mode and stays null until
		/// then.
		/// </summary>
		private VAPosVector vaPosVector, memPosVector;
		
		private Task symbolicActionWorker_Task;
		/// <summary>
		/// Saved so dialogIsEnabled can restore it after showing the wait cursor.
		/// </summary>
		private Cursor orgCursor;

		public MCWindowVADefPosVector(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, List<VAElement> pOVAL, string name, VAPosVector vaPV = null)
		{
			InitializeComponent();

			Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
			Icon = BitmapFrame.Create(iconUri);

			symbolicActionWorker_Task = null;
			orgCursor = Cursor;

			mcOpt = MCOptions.getMainOptionElement();
			pOrgScalarList = pOSL;
			pOrgMatList = pOML;
			pOrgFctList = pOFL;
			pOrgVAList = pOVAL;

			localScalarList = new List<MCScalar>();
			localMatList = new List<MCMat>();
			localFctList = new List<MCFct>();
			localVAList = new List<VAElement>();
			vaCoordSysComboList = new List<VACoordSys>();

			dialogDataChanged = false;
			vaPosVector = vaPV;
			// A non-null vector switches the whole dialog into exclusive mode.
			isExclusive = (vaPV != null);

			memPosVector = null;

			textBox_ru.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
			textBox_ru.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
			textBox_rv.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
			textBox_rv.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
			textBox_rw.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
			textBox_rw.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

			mcExpressionEval = new MCExpressionEval(pOrgScalarList, pOrgMatList, pOrgFctList);

			// Each null caller list leaves its local list empty, so later code can iterate the
			// local lists without null checks.
			if (pOrgFctList != null)
				foreach (MCFct fct in pOrgFctList)
					localFctList.Add(fct.getCopy());

			if (pOrgMatList != null)
				foreach (MCMat mat in pOrgMatList)
					localMatList.Add(mat.getCopy());

			if (pOrgScalarList != null)
				foreach (MCScalar scal in pOrgScalarList)
					localScalarList.Add(scal.getCopy());

			if (pOrgVAList != null)
				foreach (VAElement elem in pOrgVAList)
					localVAList.Add(elem.getCopy());

			// Exclusive mode fixes the name combo to the one vector and disables New and Delete.
			// The coordinate combo offers Cartesian first, plus the vector's own system if that is
			// non-Cartesian and not a draft.
			if (isExclusive)
			{
				comboBoxVectorName.Items.Add(vaPosVector.name);
				comboBoxVectorName.IsEditable = false;
				buttonDeleteVector.IsEnabled = false;
				buttonNewVector.IsEnabled = false;

				comboBoxCoordSys.Items.Add(MCVarious.vaCoordSys_Kartesian.name);
				vaCoordSysComboList.Add(MCVarious.vaCoordSys_Kartesian);

				if (vaPosVector.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN)
				{
					if (vaPosVector.vaCoordSys?.isDraft == false)
					{
						vaCoordSysComboList.Add(vaPosVector.vaCoordSys);
						comboBoxCoordSys.Items.Add(vaPosVector.vaCoordSys.name);
					}
				}

				comboBoxVectorName.SelectedIndex = 0;
				// Selects the last entry: with only Cartesian, Count is 1 and the index is 0; with
				// the vector's own system added, the index is 1. The selection change fills the
				// fields.
				comboBoxCoordSys.SelectedIndex = comboBoxCoordSys.Items.Count - 1;
			}
			else
			{
				// Null entries are skipped too, because null?.isDraft == false evaluates to false.
				foreach (VACoordSys vaCoordSys in MCVarious.vaCoordSys_List)
				{
					if (vaCoordSys?.isDraft == false)
					{
						vaCoordSysComboList.Add(vaCoordSys);
						comboBoxCoordSys.Items.Add(vaCoordSys.name);
					}
				}

				// Fires comboBoxCoordSys_SelectionChanged while vaPosVector is still null, so only
				// the labels are set at this point.
				comboBoxCoordSys.SelectedIndex = 0;

				// Selecting a matching name fires comboBoxVectorName_SelectionChanged, which loads
				// that vector into the fields.
				update_ComboBoxVectorName(name);

				if (name.Length == 0 && comboBoxVectorName.Items.Count > 0)
					comboBoxVectorName.SelectedIndex = 0;
			}
		}

		private void showStdExceptionMessage(Exception exc, string msgFirst = "")
		{
			MCVarious.showStdExceptionMessage(exc, msgFirst);
		}

		/// <summary>
		/// Sets the labels from the coordinate names in vaCoordSys.u. If the shown system is the
		/// vector's own, the fields come from r_uvw. If the shown system is Cartesian and differs,
		/// they come from r_kart. In every other case, including a null cp, the text boxes keep
		/// their previous contents.
		/// </summary>
		private void fillWithVectorData(VAPosVector cp, VACoordSys vaCoordSys)
		{
			MCOptions mcOPT = MCOptions.getMainOptionElement();

			string notDefStr = "n.b.";

			if (vaCoordSys != null)
			{
				// For u = {"x","y","z"} the label reads "Definition von r( x(), y(), z() ):".
				labelDef.Content = "Definition von r( " + vaCoordSys.u[0] + "(), " + vaCoordSys.u[1] + "(), " + vaCoordSys.u[2] + "() ):";
				labelDef_ru.Content = vaCoordSys.u[0] + "():";
				labelDef_rv.Content = vaCoordSys.u[1] + "():";
				labelDef_rw.Content = vaCoordSys.u[2] + "():";
			}
			else
			{
				labelDef.Content = "Definition von r( u, v, w ):";
				labelDef_ru.Content = "u:";
				labelDef_rv.Content = "v:";
				labelDef_rw.Content = "w:";
			}

			if (cp != null && vaCoordSys != null)
			{
				if (vaCoordSys.Equals(cp.vaCoordSys))
				{
					// A null matrix yields empty text instead of an exception.
					textBox_ru.Text = cp.r_uvw?.m[0,0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;
					textBox_rv.Text = cp.r_uvw?.m[1,0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;
					textBox_rw.Text = cp.r_uvw?.m[2,0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;

					// The value labels show "n.b." for a draft or an unset matrix, because drafts
					// are never evaluated numerically.
					label_ru_Value.Content = (cp.isDraft || cp.r_uvw == null) ? notDefStr : cp.r_uvw.m[0,0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
					label_rv_Value.Content = (cp.isDraft || cp.r_uvw == null) ? notDefStr : cp.r_uvw.m[1,0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
					label_rw_Value.Content = (cp.isDraft || cp.r_uvw == null) ? notDefStr : cp.r_uvw.m[2,0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);

					checkBoxDraft.IsChecked = cp.isDraft;
				}
				else if (vaCoordSys.getVACoordSysType() == VACoordSys.VACoordSys_Type.KARTESIAN)
				{
					textBox_ru.Text = cp.r_kart?.m[0,0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;
					textBox_rv.Text = cp.r_kart?.m[1,0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;
					textBox_rw.Text = cp.r_kart?.m[2,0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;

					label_ru_Value.Content = (cp.isDraft || cp.r_kart == null) ? notDefStr : cp.r_kart.m[0,0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
					label_rv_Value.Content = (cp.isDraft || cp.r_kart == null) ? notDefStr : cp.r_kart.m[1,0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
					label_rw_Value.Content = (cp.isDraft || cp.r_kart == null) ? notDefStr : cp.r_kart.m[2,0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);

					checkBoxDraft.IsChecked = cp.isDraft;
				}
			}
		}

		/// <summary>
		/// Only in non-exclusive mode. If the coordinate combo already shows the vector's system,
		/// the fields are filled directly. Otherwise the combo selection is changed by name, and
		/// the filling happens in comboBoxCoordSys_SelectionChanged.
		/// </summary>
		private void comboBoxVectorName_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (isExclusive == false)
				{
					if (comboBoxVectorName.SelectedIndex > -1 && comboBoxVectorName.SelectedItem != null)
					{
						string vectorName = comboBoxVectorName.SelectedItem.ToString();

						// The isPosVector test in the predicate keeps the cast from failing on
						// another element type with the same name.
						vaPosVector = (VAPosVector) localVAList.Find(x => x.isPosVector() && (string.Compare(x.name, vectorName) == 0));
						if (vaPosVector != null)
						{
							if (comboBoxCoordSys.SelectedIndex > -1 && vaCoordSysComboList[comboBoxCoordSys.SelectedIndex].Equals(vaPosVector.vaCoordSys))
								fillWithVectorData(vaPosVector, vaPosVector.vaCoordSys);
							else
								comboBoxCoordSys.SelectedItem = vaPosVector.vaCoordSys?.name;
						}
					}
				}
			}
			catch (Exception exc)
			{
				showStdExceptionMessage(exc);
			}
		}

		/// <summary>
		/// Shows the vector's data for the Cartesian system or for its own system. For any other
		/// system it passes null, so only the labels change.
		/// </summary>
		private void comboBoxCoordSys_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (comboBoxCoordSys.SelectedIndex < 0)
					return;

				// Bounds check so the parallel list is never indexed past its end.
				if (comboBoxCoordSys.SelectedIndex < vaCoordSysComboList.Count)
				{
					VACoordSys vaCoordSys = vaCoordSysComboList[comboBoxCoordSys.SelectedIndex];
					if (vaCoordSys.getVACoordSysType() == VACoordSys.VACoordSys_Type.KARTESIAN || vaCoordSys.Equals(vaPosVector?.vaCoordSys))
						fillWithVectorData(vaPosVector, vaCoordSys);
					else
						fillWithVectorData(null, vaCoordSys);
				}
			}
			catch (Exception exc)
			{
				showStdExceptionMessage(exc);
			}
		}

		/// <summary>
		/// In exclusive mode only refreshes the display, preferring memPosVector so a freshly
		/// evaluated result is shown. Otherwise it rebuilds the name list from the local position
		/// vectors and selects the matching name or none. For example, with vectors A and B and
		/// name "B", the index is 1.
		/// </summary>
		private void update_ComboBoxVectorName(string name)
		{
			if (isExclusive)
			{
				if (comboBoxCoordSys.SelectedIndex > -1)
					fillWithVectorData(memPosVector ?? vaPosVector, vaCoordSysComboList[comboBoxCoordSys.SelectedIndex]);

				return;
			}

			int selectIndx = -1;

			// Clearing fires a selection change with index -1, which
			// comboBoxVectorName_SelectionChanged ignores.
			comboBoxVectorName.Items.Clear();

			{
				foreach (VAElement m in localVAList)
				{
					if (m.isPosVector())
					{
						comboBoxVectorName.Items.Add(m.name);
						if (string.Compare(m.name, name) == 0)
							selectIndx = comboBoxVectorName.Items.Count - 1;
					}
				}
			}

			comboBoxVectorName.SelectedIndex = selectIndx;
		}

		/// <summary>
		/// Gathers every problem into one message instead of stopping at the first. The name check
		/// reports through the ref string. Drafts are exempt from the coordinate-system check and
		/// the 3×1 component check.
		/// </summary>
		private bool validationCheck(VAPosVector vaVector)
		{
			bool success = true;
			string plausString = string.Empty;

			MCExpression.isValidName(vaVector.name, ref plausString);
			if (vaVector.isDraft == false)
			{
				if (vaVector.vaCoordSys == null)
					plausString += "- Koordinatensystem ist nicht angegeben.\r\n";

				if (vaVector.r_uvw == null)
					plausString += "- Der Vektor wurde nicht initialisiert!\r\n";
				else if (vaVector.r_uvw.m == null || vaVector.r_uvw.rows != 3 || vaVector.r_uvw.columns != 1)
					plausString += "- Der Vektor wurde fehlerhaft initialisiert!\r\n";
				else if (vaVector.r_uvw.m[0, 0] == null || vaVector.r_uvw.m[1, 0] == null || vaVector.r_uvw.m[2, 0] == null)
					plausString += "- Der Vektor wurde nicht mit Daten initialisiert!\r\n";
			}

			if (plausString.Length > 0)
			{
				MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + plausString, "Fehler");
				success = false;
			}

			return success;
		}

		/// <summary>
		/// Returns null when no coordinate system is selected. A non-null result can still carry
		/// problems from the coordinate system's check, reported through rc_str, which callers must
		/// test.
		/// </summary>
		private VAPosVector getDataItem(ref string rc_str)
		{
			VACoordSys vaCoordSys = null;

			int cbIndx = comboBoxCoordSys.SelectedIndex;
			if (cbIndx > -1 && cbIndx < vaCoordSysComboList.Count)
				vaCoordSys = vaCoordSysComboList[cbIndx];
			else
				return null;

			// The indexing below relies on this constructor creating a 3×1 r_uvw matrix.
			VAPosVector vaVector = new VAPosVector(comboBoxVectorName.Text, vaCoordSys);

			vaVector.r_uvw.m[0, 0] = new MCScalar("ru", MCExpression.prepareForProcessing(textBox_ru.Text));
			vaVector.r_uvw.m[1, 0] = new MCScalar("rv", MCExpression.prepareForProcessing(textBox_rv.Text));
			vaVector.r_uvw.m[2, 0] = new MCScalar("rw", MCExpression.prepareForProcessing(textBox_rw.Text));

			// A draft coordinate system forces the vector to be a draft as well, and the checkbox
			// shows this.
			if (vaCoordSys.isDraft)
				checkBoxDraft.IsChecked = true;
			vaVector.isDraft = checkBoxDraft.IsChecked ?? false;

			if (vaVector.isDraft == false)
			{
				mcExpressionEval = new MCExpressionEval(localScalarList, localMatList, localFctList);
				var mcPlausibility = new MCExpressionPlausibility(mcExpressionEval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);

				// The coordinate system's scalars are registered into the local lists only when
				// its check passes; a failure leaves text in rc_str.
				if (vaCoordSys.validationCheck(mcExpressionEval, ref rc_str))
					vaCoordSys.registerScalars(localScalarList, localMatList, localFctList);

				// r_kart is derived here, so the plausibility check and the worker both see the
				// Cartesian form.
				vaVector.substituteUVWToKartesian();

				mcPlausibility.checkPlausibility(vaVector.r_kart);
			}

			return vaVector;
		}

		/// <summary>
		/// Locks the inputs during background evaluation. The buttons stay enabled, which is why
		/// every button handler first calls questionForCancellation. buttonAction_Click reads
		/// MCTask.cancellationToken only after this call.
		/// </summary>
		private void dialogIsEnabled(bool isEn)
		{
			comboBoxVectorName.IsEnabled = isEn;
			comboBoxCoordSys.IsEnabled = isEn;
			checkBoxDraft.IsEnabled = isEn;
			textBox_ru.IsEnabled = isEn;
			textBox_rv.IsEnabled = isEn;
			textBox_rw.IsEnabled = isEn;

			Cursor = isEn == true ? orgCursor : Cursors.Wait;
			MCTask.resetCtsAndToken();
		}

		/// <summary>
		/// Reads the current inputs first, then lets the name dialog add a vector to the local
		/// list. If the position-vector count changed, for example from 2 to 3, the last position
		/// vector is treated as the new one and receives the current inputs.
		/// </summary>
		private void buttonNewVector_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (questionForCancellation())
					return;

				string rc_str = string.Empty;
				int vaElemOfPosType_CountBefore = localVAList.Count(vaElement => vaElement.isPosVector());

				VAPosVector vaVector = getDataItem(ref rc_str);

				var mcTmp = new MCWindowVADefUniversalName(MCWindowVADefUniversalName.MCUniversalType.POSITIONVECTOR,
					localScalarList, localMatList, localFctList, localVAList, null);
				mcTmp.ShowDialog();

				if (vaElemOfPosType_CountBefore != localVAList.Count(vaElement => vaElement.isPosVector()))
				{
					VAPosVector vaVectorNew = (VAPosVector)localVAList.Last(vaElement => vaElement.isPosVector());

					if (vaVector != null)
					{
						string nameSaved = vaVectorNew.name;
						// copyTo also overwrites the name, so the new name is restored afterwards.
						vaVector.copyTo(vaVectorNew);
						vaVectorNew.name = nameSaved;
					}
					update_ComboBoxVectorName(vaVectorNew.name);
				}
			}
			catch (Exception exc)
			{
				showStdExceptionMessage(exc);
			}
		}

		private void buttonSetVector_Click(object sender, RoutedEventArgs e)
		{
			buttonAction_Click(sender, e);
		}

		/// <summary>
		/// Removes only a position vector with exactly this name; any other element type raises an
		/// exception, which the catch block shows. The refresh afterwards finds no match, so
		/// nothing is left selected.
		/// </summary>
		private void buttonDeleteVector_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (questionForCancellation())
					return;

				string name = comboBoxVectorName.Text;

				if (name.Length > 0)
				{
					VAElement tmpVaElement = localVAList.Find(x => (string.Compare(x.name, name) == 0));
					if (tmpVaElement != null)
					{
						if (tmpVaElement.isPosVector())
						{
							localVAList.Remove(tmpVaElement);
							update_ComboBoxVectorName(name);
						}
						else
							throw new Exception("Das zu löschende Element [" + name + "] ist kein OrtsVektor - und kann hier nicht gelöscht werden!");
					}
				}

				return;
			}
			catch (Exception exc)
			{
				showStdExceptionMessage(exc);
			}
		}

		/// <summary>
		/// Each handler stops when this returns true; the decision about a running task is left to
		/// MCTask.
		/// </summary>
		private bool questionForCancellation()
		{
			string msgStr = "Angewählter Vorgang nicht möglich! Symbolische Berechnung dauert noch an!\r\n\r\n" +
				"Soll die Berechnung abgebrochen werden?";

			return MCTask.questionForCancellation(symbolicActionWorker_Task, msgStr);
		}

		/// <summary>
		/// Checks run in this order: getDataItem, then validationCheck, then rc_str. Only a vector
		/// that passes all three is evaluated in the background, with the inputs disabled.
		/// </summary>
		private void buttonAction_Click(object sender, RoutedEventArgs e)
		{
			MCSymbolicObjPassed mcObjPassed;

			MCOptions mcOPT = MCOptions.getMainOptionElement();

			try
			{
				if (questionForCancellation())
					return;

				string rc_str = string.Empty;

				VAPosVector vaVector = getDataItem(ref rc_str);
				if (vaVector != null)
				{
					if (validationCheck(vaVector) == false)
						return;
				}

				if (vaVector == null || rc_str.Length > 0)
				{
					MessageBox.Show("Bitte überprüfen Sie Ihre Eingaben!\r\n" +
						"Die Eingabedaten sind unvollständig oder nicht gültig und können nicht zugewiesen werden.\r\n\n" + rc_str, "Fehler");
					return;
				}

				mcObjPassed = new MCSymbolicObjPassed();
				mcObjPassed.vaVector = vaVector;

				dialogIsEnabled(false);
				// The lambda captures mcObjPassed, and the worker fills it with the result.
				symbolicActionWorker_Task = Task.Factory.StartNew(() => this.symbolicActionWorker(mcObjPassed), MCTask.cancellationToken);
			}
			catch (Exception exc)
			{
				dialogIsEnabled(true);
				showStdExceptionMessage(exc);
			}
		}

		private delegate void showSymbolicActionWorkerResultDelegate(MCSymbolicObjPassed objPassed);
		/// <summary>
		/// Runs on the UI thread. It waits for the task, which has already reached its final
		/// statement, and re-enables the inputs before handling the result, so an early return
		/// still leaves the dialog usable.
		/// </summary>
		private void showSymbolicActionWorkerResult(MCSymbolicObjPassed mcObjPassed)
		{
			try
			{
				bool waitRet = MCTask.waitForTask(symbolicActionWorker_Task, MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG);
				dialogIsEnabled(true);

				if (!waitRet)
					return;

				MCOptions mcOPT = MCOptions.getMainOptionElement();

				VAPosVector.VAVectorError vaRet = mcObjPassed.rc;
				VAPosVector vaVector = mcObjPassed.vaVector;
				if (vaRet == VAPosVector.VAVectorError.NO_ERROR)
				{
					if (isExclusive)
					{
						// In exclusive mode the result is held here and reaches the caller's
						// vector only on Apply or OK.
						memPosVector = (VAPosVector)vaVector.getCopy();
					}
					else
					{
						// An element with the same name but another type is replaced. An existing
						// position vector is updated in place through copyTo, and a new name is
						// appended.
						VAElement vaElement = localVAList.Find(x => (string.Compare(x.name, vaVector.name) == 0));
						if (vaElement != null)
						{
							if (!vaElement.isPosVector())
							{
								localVAList.Remove(vaElement);
								localVAList.Add((VAElement)vaVector);
							}
							else
							{
								vaVector.copyTo((VAPosVector)vaElement);
							}
						}
						else
							localVAList.Add((VAElement)vaVector);
					}

					update_ComboBoxVectorName(vaVector.name);
				}
				else if (mcObjPassed.excStr.Length == 0)
					MessageBox.Show("Setzen mit Berechnung kehrt mit Fehlercode zurück!\r\n[ rc = " + mcObjPassed.rc.ToString() + "]", "Fehler aufgetreten!");
				else
					MessageBox.Show("Exception aufgetreten!\r\n\r\n[" + mcObjPassed.excStr + "]\r\n" + "rc=[" + mcObjPassed.rc.ToString() + "]", "Fehler");
			}
			catch (Exception exc)
			{
				showStdExceptionMessage(exc);
			}
		}

		/// <summary>
		/// Evaluates both component matrices of a non-draft vector and stores their numeric values.
		/// A draft is reported as NO_ERROR without evaluation.
		/// </summary>
		private void symbolicActionWorker(object obj_para)
		{
			MCSymbolicObjPassed mcObjPassed = (MCSymbolicObjPassed)obj_para;

			try
			{
				VAPosVector vaVector = mcObjPassed.vaVector;

				if (!vaVector.isDraft)
				{
					MCSymTab symTab;

					symTab = mcExpressionEval.eval(vaVector.r_uvw, 0);
					vaVector.r_uvw.getNumericValuesFrom(symTab.mcMat);

					symTab = mcExpressionEval.eval(vaVector.r_kart, 0);
					vaVector.r_kart.getNumericValuesFrom(symTab.mcMat);
				}

				mcObjPassed.rc = VAPosVector.VAVectorError.NO_ERROR;
			}
			catch (Exception exc)
			{
				// Cancellation and other failures get separate codes, and the message is kept for
				// display.
				mcObjPassed.rc = MCTask.isOperationCanceledException(exc) ? VAPosVector.VAVectorError.OPERATION_CANCELLED : VAPosVector.VAVectorError.INTERNAL_ERROR;
				mcObjPassed.excStr = exc.Message;
			}

			// BeginInvoke is required here: the UI handler waits for this task, so a blocking
			// Invoke would leave the worker and the UI thread waiting on each other.
			Dispatcher.BeginInvoke(new showSymbolicActionWorkerResultDelegate(this.showSymbolicActionWorkerResult), mcObjPassed);
		}

		/// <summary>
		/// Writes copies back so the local lists stay separate from the caller's and editing can go
		/// on. In exclusive mode it copies into the caller's vector only after a successful
		/// evaluation.
		/// </summary>
		private void buttonApply_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (questionForCancellation())
					return;

				if (isExclusive == false)
				{
					pOrgFctList.Clear();
					pOrgMatList.Clear();
					pOrgScalarList.Clear();
					pOrgVAList.Clear();

					foreach (MCFct elem in localFctList)
						pOrgFctList.Add(elem.getCopy());

					foreach (MCMat elem in localMatList)
						pOrgMatList.Add(elem.getCopy());

					foreach (MCScalar elem in localScalarList)
						pOrgScalarList.Add(elem.getCopy());

					foreach (VAElement elem in localVAList)
						pOrgVAList.Add(elem.getCopy());

					dialogDataChanged = true;
				}
				else if (memPosVector != null)
				{
					memPosVector.copyTo(vaPosVector);
				}
			}
			catch (Exception exc)
			{
				showStdExceptionMessage(exc);
			}
		}

		/// <summary>
		/// Discards the local edits; anything written by an earlier Apply stays in the caller's
		/// lists.
		/// </summary>
		private void buttonCancel_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (questionForCancellation())
					return;

				localFctList.Clear();
				localMatList.Clear();
				localScalarList.Clear();
				localVAList.Clear();

				this.Close();
			}
			catch (Exception exc)
			{
				showStdExceptionMessage(exc);
			}
		}

		/// <summary>
		/// Hands the local objects over without copying, since the dialog is closing, and then
		/// empties the local lists. Exclusive mode sets no DialogResult.
		/// </summary>
		private void buttonOk_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (questionForCancellation())
					return;

				if (isExclusive == false)
				{
					pOrgFctList.Clear();
					pOrgMatList.Clear();
					pOrgScalarList.Clear();
					pOrgVAList.Clear();

					foreach (MCFct elem in localFctList)
						pOrgFctList.Add(elem);

					foreach (MCMat elem in localMatList)
						pOrgMatList.Add(elem);

					foreach (MCScalar elem in localScalarList)
						pOrgScalarList.Add(elem);

					foreach (VAElement elem in localVAList)
						pOrgVAList.Add(elem);

					localFctList.Clear();
					localMatList.Clear();
					localScalarList.Clear();
					localVAList.Clear();

					DialogResult = true;
				}
				else
				{
					if (memPosVector != null)
					{
						memPosVector.copyTo(vaPosVector);
					}
				}
				this.Close();
			}
			catch (Exception exc)
			{
				showStdExceptionMessage(exc);
			}
		}

		/// <summary>
		/// Escape goes through the Cancel path, including its running-task question.
		/// </summary>
		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.F1)
				System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Ortsvektoren");
			else if (e.Key == Key.Escape)
				buttonCancel_Click(sender, null);
		}

		/// <summary>
		/// Keeps the window open when questionForCancellation returns true. After an Apply it
		/// reports DialogResult true so the caller picks up the written data.
		/// </summary>
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				if (questionForCancellation())
				{
					e.Cancel = true;
					return;
				}

				if (dialogDataChanged)
				{
					DialogResult = true;
				}
			}
			catch (Exception exc)
			{
				showStdExceptionMessage(exc);
			}
		}
	}
}
