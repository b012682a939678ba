/*
 * Runs a WPF dialog for editing coordinate systems on working copies of the caller's scalars,
 * matrices, functions and vector-analysis elements, and of the global list
 * MCVarious.vaCoordSys_List. Picking a name in the combo box loads that entry into the text boxes,
 * and the buttons create, delete or recompute entries in the local lists. A recompute runs on a
 * background task and passes its results back to the UI thread through a MCSymbolicObjPassed
 * object. Apply and OK write the local state back into the caller's lists and the global list,
 * then call attachToNewCoordSys on each resulting element. Every handler that changes data first
 * calls questionForCancellation, so nothing is edited while a symbolic calculation is still
 * running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Text.RegularExpressions;
using System.Windows.Automation.Peers;
using System.Threading.Tasks;

namespace MCAnalysis {
    /// <summary>
    /// 'Logik-Interaktionen für MCWindowVADefCoordSys.xaml
    /// </summary>
    public partial class MCWindowVADefCoordSys : System.Windows.Window {
        /// <summary>
        /// The caller's lists, kept by reference; only buttonApply_Click and buttonOk_Click clear
        /// and refill them.
        /// </summary>
        List<MCScalar> pOrgScalarList;
        List<MCMat> pOrgMatList;
        List<MCFct> pOrgFctList;
        List<VAElement> pOrgVAList;
        /// <summary>
        /// Working copies that every edit changes, so Cancel can drop all changes by clearing them.
        /// </summary>
        List<MCScalar> localScalarList;
        List<MCMat> localMatList;
        List<MCFct> localFctList;
        List<VAElement> localVAList;
        /// <summary>
        /// Filled from MCVarious.vaCoordSys_List; it is both the source of the combo box items and
        /// the place where new and recomputed systems are stored.
        /// </summary>
        List<VACoordSys> localCoordSysList;
        /// <summary>
        /// Set by Apply so that Window_Closing still returns DialogResult true after a later Cancel
        /// or close.
        /// </summary>
        bool dialogDataChanged;
        MCOptions mcOpt;
        MCExpressionEval mcExpressionEval;
        /// <summary>
        /// The entry selected in the combo box; it is the instance held in localCoordSysList, not a
        /// copy of it.
        /// </summary>
        VACoordSys vaCoordSys;
		/// <summary>
		/// The running or last symbolic calculation; questionForCancellation inspects it and the
		/// result handler waits on it.
		/// </summary>
		Task? symbolicActionWorker_Task;
		System.Windows.Input.Cursor orgCursor;
		/// <summary>
		/// Number of element names listed in the reference and attach error messages; the scans
		/// collect one more so they can tell whether to add "...".
		/// </summary>
		const int Const_Max_ReferenceListCount = 5;

		/// <summary>
		/// Carries the work item to the background task and its results back; the worker writes
		/// ortho, rc and excStr, and the UI thread reads them only after waitForTask returns.
		/// </summary>
		private class MCSymbolicObjPassed {
			public VACoordSys_UserDefined vaCs;
			public VACoordSys.VACoordSys_Orthogonal ortho;
			public VACoordSys.VACoordSysError rc;
			public string excStr;

			public MCSymbolicObjPassed() {
				vaCs = null;
				ortho = VACoordSys.VACoordSys_Orthogonal.UNDEF;
				rc = VACoordSys.VACoordSysError.UNDEF;
				excStr = string.Empty;
			}
		}

		/// <summary>
		/// Copies every list through getCopy, so the dialog works on its own objects until Apply or
		/// OK, then selects the entry named by name.
		/// </summary>
		public MCWindowVADefCoordSys(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, List<VAElement> pOVAL, string name) {
            InitializeComponent();
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);
			symbolicActionWorker_Task = null;
			orgCursor = this.Cursor;

            mcOpt = MCOptions.getMainOptionElement();

			pOrgScalarList = pOSL;
			pOrgMatList = pOML;
			pOrgFctList = pOFL;
			pOrgVAList = pOVAL;

			localScalarList = new List<MCScalar>();
			localMatList = new List<MCMat>();
			localFctList = new List<MCFct>();
			localVAList = new List<VAElement>();
			localCoordSysList = new List<VACoordSys>();

			dialogDataChanged = false;
			vaCoordSys = null;

			textBoxUVWParameters.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
			textBoxUVWParameters.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
			textBox_ru.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
			textBox_ru.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBox_rv.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBox_rv.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBox_rw.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBox_rw.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            // This evaluator is built on the caller's original lists, not on the local copies.
            mcExpressionEval = new MCExpressionEval(pOrgScalarList, pOrgMatList, pOrgFctList);

			// Each null caller list is skipped, which leaves its local list empty.
			if (pOrgFctList != null) {
				foreach (MCFct mcFct in pOrgFctList) {
					localFctList.Add(mcFct.getCopy());
				}
			}
			if (pOrgMatList != null) {
				foreach (MCMat mcMat in pOrgMatList) {
					localMatList.Add((MCMat)mcMat.getCopy());
				}
			}
			if (pOrgScalarList != null) {
				foreach (MCScalar scal in pOrgScalarList) {
					localScalarList.Add((MCScalar)scal.getCopy());
				}
			}
			if (pOrgVAList != null) {
				foreach (VAElement vaElem in pOrgVAList) {
					localVAList.Add(vaElem.getCopy());
				}
			}
			foreach (VACoordSys vaCs in MCVarious.vaCoordSys_List) {
				localCoordSysList.Add((VACoordSys)vaCs.getCopy());
			}

			// update_ComboBoxCoordSysName leaves no selection when name matches no entry; for an
			// empty name the first entry is picked instead, and each new selection fills the text
			// boxes through SelectionChanged.
			update_ComboBoxCoordSysName(name);
			if (name.Length == 0) {
				if (comboBoxCoordSysName.Items.Count > 0) {
					comboBoxCoordSysName.SelectedIndex = 0;
				}
			}
		}

		private void showStdExceptionMessage(Exception exc, string msgFirst = "") {
			MCVarious.showStdExceptionMessage(exc, msgFirst);
		}

		/// <summary>
		/// With null it clears all fields and disables the buttons; otherwise it shows the entry's
		/// parameters, functions and flags. The "set" button stays disabled for producer-type
		/// systems, so those can't be recomputed from here.
		/// </summary>
		private void fillWithData(VACoordSys vaCs) {
			MCOptions mcOpt = MCOptions.getMainOptionElement();

			if (vaCs == null) {
				textBoxUVWParameters.Text = string.Empty;
				textBox_ru.Text = string.Empty;
				textBox_rv.Text = string.Empty;
				textBox_rw.Text = string.Empty;
				textBox_hu.Text = string.Empty;
				textBox_hv.Text = string.Empty;
				textBox_hw.Text = string.Empty;
				button_eu.IsEnabled = false;
				button_ev.IsEnabled = false;
				button_ew.IsEnabled = false;
				checkBoxDraft.IsChecked = false;
				buttonSetCoordSys.IsEnabled = false;
				return;
			}

			// The parameter names start at index 3; with six entries, the names at indices 3, 4
			// and 5 are joined with single spaces.
			if (vaCs.basicCoordScalars != null) {
				textBoxUVWParameters.Text = vaCs.basicCoordScalars[3].name;
				for (int ii = 4; ii < vaCs.basicCoordScalars.Length; ++ii) {
					textBoxUVWParameters.Text += " " + vaCs.basicCoordScalars[ii].name;
				}
			} else {
				textBoxUVWParameters.Text = string.Empty;
			}

			// Each missing array or slot shows as an empty text box instead of throwing.
			textBox_ru.Text = vaCs.xyz_von_uvw?[0]?.fctStr ?? string.Empty;
			textBox_rv.Text = vaCs.xyz_von_uvw?[1]?.fctStr ?? string.Empty;
			textBox_rw.Text = vaCs.xyz_von_uvw?[2]?.fctStr ?? string.Empty;
			textBox_hu.Text = vaCs.h_uvw?[0]?.fctStr ?? string.Empty;
			textBox_hv.Text = vaCs.h_uvw?[1]?.fctStr ?? string.Empty;
			textBox_hw.Text = vaCs.h_uvw?[2]?.fctStr ?? string.Empty;
			button_eu.IsEnabled = (vaCs.e_uvw?[0] != null);
			button_ev.IsEnabled = (vaCs.e_uvw?[1] != null);
			button_ew.IsEnabled = (vaCs.e_uvw?[2] != null);
			checkBoxDraft.IsChecked = vaCs.isDraft;
			buttonSetCoordSys.IsEnabled = !vaCs.isProducerType();
		}

		/// <summary>
		/// Looks up the selected name in localCoordSysList; an unknown name or no selection yields
		/// null, which clears the fields.
		/// </summary>
		private void comboBoxCoordSysName_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			try {
				if (questionForCancellation()) {
					return;
				}

				if (comboBoxCoordSysName.SelectedItem == null) {
					vaCoordSys = null;
				} else {
					string name = comboBoxCoordSysName.SelectedItem.ToString();
					vaCoordSys = localCoordSysList.Find(x => string.Compare(x.name, name) == 0);
				}

				fillWithData(vaCoordSys);
			} catch (Exception exc) {
				showStdExceptionMessage(exc);
			}
		}

		/// <summary>
		/// Rebuilds the items from localCoordSysList and selects the entry whose name matches
		/// exactly. For a name that is no longer there, such as one just deleted, the index becomes
		/// -1 and the fields are cleared.
		/// </summary>
		private void update_ComboBoxCoordSysName(string name) {
			int newIndex = -1;

			comboBoxCoordSysName.Items.Clear();
			foreach (VACoordSys vaCs in localCoordSysList) {
				comboBoxCoordSysName.Items.Add(vaCs.name);
				if (string.Compare(vaCs.name, name) == 0) {
					newIndex = comboBoxCoordSysName.Items.Count - 1;
				}
			}
			comboBoxCoordSysName.SelectedIndex = newIndex;
		}

		/// <summary>
		/// Opens the field-vector dialog for the basis vector tied to the clicked button.
		/// </summary>
		private void button_euvw_Click(object sender, RoutedEventArgs e) {
			try {
				if (questionForCancellation()) {
					return;
				}

				VAFieldVector? vaFV = null;

				if (sender == button_eu) { vaFV = vaCoordSys?.e_uvw[0]; } else if (sender == button_ev) { vaFV = vaCoordSys?.e_uvw[1]; } else if (sender == button_ew) { vaFV = vaCoordSys?.e_uvw[2]; }

				if (vaFV != null) {
					// The dialog gets a copy, so nothing edited there reaches vaCoordSys.
					vaFV = (VAFieldVector)vaFV.getCopy();
					MCWindowVADefFieldVector mcWin = new MCWindowVADefFieldVector(localScalarList, localMatList, localFctList, localVAList, string.Empty, vaFV);
					mcWin.ShowDialog();
				}
			} catch (Exception exc) {
				showStdExceptionMessage(exc);
			}
		}

		/// <summary>
		/// Collects the elements in localVAList that reference vaCs and returns whether there is at
		/// least one.
		/// </summary>
		private bool isReferenced(VACoordSys vaCs, out List<VAElement> vaList, int maxSizeMinusOne) {
			vaList = new List<VAElement>();

			foreach (var vaElem in localVAList) {
				if (vaElem.referencesCoordSys(vaCs)) {
					vaList.Add(vaElem);
				}
				// Stops once the count exceeds maxSizeMinusOne; with 5, at most 6 elements are
				// collected, which is enough to decide whether the message needs "...".
				if (vaList.Count > maxSizeMinusOne) {
					break;
				}
			}
			return vaList.Count > 0;
		}

		/// <summary>
		/// Checks the name and refuses any name already used by a producer-type system. Each
		/// failure is shown in a message box, and the method then returns false.
		/// </summary>
		private bool validationCheck(VACoordSys_UserDefined vaCs) {
			bool isValid = true;
			string errStr = string.Empty;
			MCExpression.isValidName(vaCs.name, ref errStr);

			// The duplicate check runs only when the name itself is valid, so only one kind of
			// error is reported at a time.
			if (errStr.Length == 0) {
				VACoordSys? vaTmp2 = localCoordSysList.Find(x => string.Compare(x.name, vaCs.name) == 0);
				if (vaTmp2?.isProducerType() ?? false) {
					errStr += "- Die Daten konnten nicht übernommen werden, da unter diesem Koordinatensystem-Namen [" + vaCs.name + "] bereits ein mitgeliefertes Koordinaten-System vorhanden ist. Geben Sie zuerst einen neuen Namen ein!\r\n";
				}
			}
			if (errStr.Length > 0) {
				MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errStr, "Fehler");
				isValid = false;
			}
			return isValid;
		}

		/// <summary>
		/// Builds a new user-defined system from the dialog fields, or returns null after showing
		/// the collected errors.
		/// </summary>
		private VACoordSys_UserDefined? getDataItem() {
			string errStr = string.Empty;

			string[]? sCoordPara = null;
			MCFct[] mcFct34 = new MCFct[3];

			string name = comboBoxCoordSysName.Text;
			// Each regex match becomes one coordinate parameter; text that yields only two matches
			// is rejected, and the message shows the count 2.
			MatchCollection mtchCln = MCExpression.rxUserSymbol.Matches(textBoxUVWParameters.Text);
			if (mtchCln.Count >= 3) {
				sCoordPara = new string[mtchCln.Count];
				for (int ii = 0; ii < mtchCln.Count; ++ii) {
					sCoordPara[ii] = mtchCln[ii].Value;
				}
			} else {
				errStr += "- Es müssen mindestens drei Variablen als Koordinatensystem-Parameter eingegeben werden! Es wurden nur [" + mtchCln.Count.ToString() + "] gezählt.";
				MessageBox.Show("Bitte überprüfen Sie Ihre Eingaben! :\r\n\r\n" + errStr, "Fehler");
				return null;
			}

			// The three functions are always named x, y and z, and the loop below reports each one
			// left empty.
			mcFct34[0] = new MCFct("x", MCExpression.prepareForProcessing(textBox_ru.Text));
			mcFct34[1] = new MCFct("y", MCExpression.prepareForProcessing(textBox_rv.Text));
			mcFct34[2] = new MCFct("z", MCExpression.prepareForProcessing(textBox_rw.Text));

			for (int ii = 0; ii < 3; ++ii) {
				if (mcFct34[ii].fctStr.Length == 0) {
					errStr += "- Es fehlt die Eingabe in der TextBox für " + mcFct34[ii].name + "(u,v,w).\r\n";
				}
			}

			if (errStr.Length > 0) {
				MessageBox.Show("Bitte überprüfen Sie Ihre Eingaben! :\r\n\r\n" + errStr, "Fehler");
				return null;
			}

			VACoordSys_UserDefined vaCs = new VACoordSys_UserDefined(name, sCoordPara, mcFct34);
			vaCs.isDraft = checkBoxDraft.IsChecked == true;
			// Draft entries skip the expression check and scalar registration. Otherwise the
			// parameters are registered in the local lists only when validationCheck succeeds, and
			// any errors it adds make the method return null.
			if (!vaCs.isDraft) {
				MCExpression mcEx = new MCExpression(localScalarList, localMatList, localFctList);
				if (vaCs.validationCheck(mcEx, ref errStr)) {
					vaCs.registerScalars(localScalarList, localMatList, localFctList);
				}
			}
			if (errStr.Length > 0) {
				MessageBox.Show("Bitte überprüfen Sie Ihre Eingaben! :\r\n\r\n" + errStr, "Fehler");
				return null;
			}

			return vaCs;
		}

		/// <summary>
		/// Locks or unlocks the editing controls and sets the wait cursor while the background
		/// calculation runs.
		/// </summary>
		private void dialogIsEnabled(bool isEn) {
			comboBoxCoordSysName.IsEnabled = isEn;
			textBoxUVWParameters.IsEnabled = isEn;
			textBox_hu.IsEnabled = isEn;
			textBox_hv.IsEnabled = isEn;
			textBox_hw.IsEnabled = isEn;
			textBox_ru.IsEnabled = isEn;
			textBox_rv.IsEnabled = isEn;
			textBox_rw.IsEnabled = isEn;
			button_eu.IsEnabled = isEn;
			button_ev.IsEnabled = isEn;
			button_ew.IsEnabled = isEn;
			checkBoxDraft.IsEnabled = isEn;
			this.Cursor = isEn ? orgCursor : System.Windows.Input.Cursors.Wait;
			// Runs on both lock and unlock, so each calculation started by buttonAction_Click
			// receives MCTask.cancellationToken as it stands after this reset.
			MCTask.resetCtsAndToken();
        }

		/// <summary>
		/// Builds a system from the current inputs, then lets the naming dialog add an entry to
		/// localCoordSysList.
		/// </summary>
		private void buttonNewCoordSys_Click(object sender, RoutedEventArgs e) {
			try {
				if (questionForCancellation()) {
					return;
				}
				int vaCsCountOrg = localCoordSysList.Count();
				// May return null after showing errors; the new entry is still created, but it
				// keeps whatever the naming dialog gave it.
				VACoordSys_UserDefined? vaCs = getDataItem();
				MCWindowVADefUniversalName winTmp = new MCWindowVADefUniversalName(MCWindowVADefUniversalName.MCUniversalType.COORD_SYS, localScalarList, localMatList, localFctList, localVAList, localCoordSysList);
				winTmp.ShowDialog();

				// A changed count means the naming dialog appended an entry, and that entry is
				// taken as the last one; e.g. 4 before and 5 after. The inputs are copied into it,
				// and its new name is restored afterwards.
				if (vaCsCountOrg != localCoordSysList.Count()) {
					VACoordSys vaTmp = localCoordSysList.Last();
					if (vaCs != null) {
						string oldName = vaTmp.name;
						vaCs.copyTo(vaTmp);
						vaTmp.name = oldName;
					}
					update_ComboBoxCoordSysName(vaTmp.name);
				}
			} catch (Exception exc) {
				showStdExceptionMessage(exc);
			}
		}

		/// <summary>
		/// Has the same effect as buttonAction_Click: validate, then recompute in the background.
		/// </summary>
		private void buttonSetCoordSys_Click(object sender, RoutedEventArgs e) {
			this.buttonAction_Click(sender, e);
		}

		/// <summary>
		/// Deletes the selected user-defined system unless elements still reference it; each
		/// refusal is thrown and then shown by the catch block.
		/// </summary>
		private void buttonDeleteCoordSys_Click(object sender, RoutedEventArgs e) {
			try {
				if (questionForCancellation()) {
					return;
				}

				string name = comboBoxCoordSysName.Text;
				if (name.Length > 0) {
					VACoordSys? vaCS = localCoordSysList.Find(x => string.Compare(x.name, name) == 0);
					if (vaCS != null) {
						if (vaCS.getVACoordSysType() == VACoordSys.VACoordSys_Type.USER_DEFINED) {
							List<VAElement> myList;
							if (isReferenced(vaCS, out myList, Const_Max_ReferenceListCount)) {
								string resultStr = "Das zu löschende Koordinatensystem [" + name + "] wird noch in folgenden Elementen referenziert - und kann nicht gelöscht werden:\r\n\r\n";
								for (int ii = 0; ii < Math.Min(myList.Count, Const_Max_ReferenceListCount); ++ii) {
									resultStr += "\t" + myList[ii].name + "\r\n";
								}
								if (myList.Count > Const_Max_ReferenceListCount) {
									resultStr += "\t...\r\n";
								}
								throw new Exception(resultStr);
							}

							localCoordSysList.Remove(vaCS);
							// The removed name is no longer found, so the selection drops to -1
							// and the fields are cleared.
							update_ComboBoxCoordSysName(name);
						} else {
							throw new Exception("Das zu löschende Element [" + name + "] ist ein fest codiertes mitgeliefertes Koordinatensystem - und kann nicht gelöscht werden!");
						}
					}
				}
			} catch (Exception exc) {
				showStdExceptionMessage(exc);
			}
		}

		/// <summary>
		/// Registers the selected system's parameters in the local lists; it does nothing when no
		/// entry is selected.
		/// </summary>
		private void buttonAutoDefine_Click(object sender, RoutedEventArgs e) {
			// hier wird ein auto-Create gestartet
			try {
				if (questionForCancellation()) {
					return;
				}

				vaCoordSys?.registerScalars(localScalarList, localMatList, localFctList);

			} catch (Exception exc) {
				showStdExceptionMessage(exc);
			}


		}

		/// <summary>
		/// A true result means a calculation is still running and the caller must stop;
		/// Window_Closing also uses it to cancel closing.
		/// </summary>
		private bool questionForCancellation() {
			string userMessage = "Angewählter Vorgang nicht möglich! Symbolische Berechnung dauert noch an!\r\n\r\nSoll die Berechnung abgebrochen werden?";

			return MCTask.questionForCancellation(symbolicActionWorker_Task, userMessage);
		}

		/// <summary>
		/// Validates the inputs, locks the dialog and starts symbolicActionWorker on a task. The
		/// result comes back later through showSymbolicActionWorkerResult on the UI thread.
		/// </summary>
		private void buttonAction_Click(object sender, RoutedEventArgs e) {
			MCWindowVADefCoordSys.MCSymbolicObjPassed mcObjPassed;
			MCOptions mcOpt = MCOptions.getMainOptionElement();

			try {
				if (questionForCancellation()) {
					return;
				}

				VACoordSys_UserDefined? vaCs = getDataItem();
				if (vaCs == null) {
					return;
				}
				if (!validationCheck(vaCs)) {
					return;
				}

				mcObjPassed = new MCWindowVADefCoordSys.MCSymbolicObjPassed();
				mcObjPassed.vaCs = vaCs;

				// Locking comes before StartNew, so the reset token is the one handed to the task.
				dialogIsEnabled(false);

				// If this throws, the catch block unlocks the dialog again, because no result
				// handler would run to do it.
				symbolicActionWorker_Task = Task.Factory.StartNew(() => {
					symbolicActionWorker(mcObjPassed);
				}, MCTask.cancellationToken);

			} catch (Exception exc) {
				dialogIsEnabled(true);
				showStdExceptionMessage(exc);
			}
		}

		/// <summary>
		/// Runs on the UI thread after the worker finishes, stores a successful result in
		/// localCoordSysList and reports orthogonality or the error.
		/// </summary>
		private void showSymbolicActionWorkerResult(MCWindowVADefCoordSys.MCSymbolicObjPassed mcObjPassed) {
			// hier sollten eigentlich nur Fehler abgefangen werden, die bei den Berechnungen auftreten
			try {
				// wichtig: hier an dieser Stelle wird gewartet, bis alle Threads beendet sind. So hat man Methoden, die die Prozessoren bestmoeglich ausnutzen
				bool vaOk = MCTask.waitForTask(symbolicActionWorker_Task, MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG);
				
				// Unlocks the dialog even when the wait fails, so the dialog doesn't stay
				// disabled.
				dialogIsEnabled(true);
				if (!vaOk) { 
					return; 
				}

				MCOptions mcOpt = MCOptions.getMainOptionElement();
				VACoordSys.VACoordSysError rc = mcObjPassed.rc;
				VACoordSys_UserDefined vaCs = mcObjPassed.vaCs;
				VACoordSys.VACoordSys_Orthogonal ortho = mcObjPassed.ortho;

				VACoordSys? vaTmp2 = null;

				// Drafts also arrive here with NO_ERROR, but their ortho is still UNDEF, so no
				// orthogonality message is shown.
				if (rc == VACoordSys.VACoordSysError.NO_ERROR) {
					vaTmp2 = localCoordSysList.Find(x => string.Compare(x.name, vaCs.name) == 0);
					if (vaTmp2 != null) {
						// A user-defined entry of the same name is overwritten in place, so
						// existing references to that instance stay valid; an entry of another
						// type is swapped for the new object.
						if (vaTmp2.getVACoordSysType() == VACoordSys.VACoordSys_Type.USER_DEFINED) {
							vaCs.copyTo(vaTmp2);
						} else {
							// Austausch 
							localCoordSysList.Remove(vaTmp2);
							localCoordSysList.Add(vaCs);
						}
					} else {
						localCoordSysList.Add(vaCs);
					}
					update_ComboBoxCoordSysName(vaCs.name);

					if (ortho == VACoordSys.VACoordSys_Orthogonal.No) {
						MessageBox.Show("Das Koordinatensystem wurde als [ nicht orthogonal ] erkannt!\r\n" +
							"\nDie Benutzung dieses Koordinatensystems könnte zu fehlerhaften Ergebnissen führen!", "Hinweis!");
					} else if (ortho == VACoordSys.VACoordSys_Orthogonal.LEFT_HANDED) {
						MessageBox.Show("Das Koordinatensystem wurde als [ Links-System ] erkannt! Normalerweise werden Rechts-Systeme verwendet.\r\n" +
							"\nDie Benutzung dieses Koordinatensystems könnte zu fehlerhaften Ergebnissen führen!", "Hinweis!");
					} else if (ortho == VACoordSys.VACoordSys_Orthogonal.RIGHT_HANDED) {
						MessageBox.Show("Das Koordinatensystem wurde erfolgreich als orthogonales Rechts-System erkannt!", "Hinweis!", MessageBoxButton.OK, MessageBoxImage.Information);
					}

				} else if (mcObjPassed.excStr.Length == 0) {
					MessageBox.Show("Setzen mit Berechnung kehrt mit Fehlercode zurück!\r\n[ rc = " + mcObjPassed.rc.ToString() + "]", "Fehler aufgetreten!");
				} else {
					MessageBox.Show("Exception aufgetreten!\r\n\r\n[" + mcObjPassed.excStr + "]\r\nrc=[" + mcObjPassed.rc.ToString() + "]", "Fehler");
				}
			} catch (Exception exc) { 
				showStdExceptionMessage(exc);
			}
		}

		private delegate void showSymbolicActionWorkerResultDelegate(MCSymbolicObjPassed objPassed);

		/// <summary>
		/// Runs on a pool thread and touches no controls: it computes values for non-draft systems,
		/// records rc and the exception text, and posts the handler with BeginInvoke. A blocking
		/// Invoke would wait for the handler, and that handler itself waits for this task to
		/// finish.
		/// </summary>
		private void symbolicActionWorker(object obj_para) {
			MCSymbolicObjPassed objPassed = (MCSymbolicObjPassed)obj_para;
			string excStr = string.Empty;

			try {
				VACoordSys_UserDefined vaCs = objPassed.vaCs;
				if (!vaCs.isDraft) {
					vaCs.calcAndAssignValues();
					objPassed.ortho = vaCs.isOrthogonal();
				}
				objPassed.rc = VACoordSys.VACoordSysError.NO_ERROR;
			} catch (Exception exc) {
				// Cancellation through the token is reported as ABORT_BY_USER; any other exception
				// is reported as GENERAL.
				objPassed.rc = MCTask.isOperationCanceledException(exc) ? VACoordSys.VACoordSysError.ABORT_BY_USER : VACoordSys.VACoordSysError.GENERAL;
				objPassed.excStr = exc.Message;
			}

			// es ist aber zwingend notwendig, BeginInvoke auszufuehren, da ansonsten das Programm an diesem Punkt wartet, obwohl der letzte Thread doch beendet ist.
			Dispatcher.BeginInvoke(new showSymbolicActionWorkerResultDelegate(showSymbolicActionWorkerResult), new object[] { objPassed });
		}

		/// <summary>
		/// Calls attachToNewCoordSys on each element and lists the ones that fail; it returns false
		/// and shows a message when there are any.
		/// </summary>
		private bool attachAllVAElementsToNewCoordSys(List<VAElement> pOVAL, int maxSizeMinusOne) {
			List<VAElement> vaList = new List<VAElement>();

			foreach (var vaElem in pOVAL) {
				if (!vaElem.attachToNewCoordSys()) {
					vaList.Add(vaElem);
				}
				// Once the failures exceed maxSizeMinusOne the scan stops, so later elements get
				// no attach attempt.
				if (vaList.Count > maxSizeMinusOne) {
					break;
				}
			}
			// hier am Ende sollen nun alle traurigen erfolglosen verworfen werden
			if (vaList.Count > 0) {
				string resultStr = "Die Koordinatensysteme von den folgenden Elementen konnten nicht zugeordnet werden!:\r\n\r\n";
				for (int ii = 0; ii < Math.Min(vaList.Count, maxSizeMinusOne); ++ii) {
					resultStr += "\t" + vaList[ii].name + "\r\n";
				}
				if (vaList.Count > maxSizeMinusOne) {
					resultStr += "\t...\r\n";
				}
				resultStr += "Prüfen Sie die Definitionen und weisen dann den Daten evtl. das Koordinatensystem erneut zu.";
				MessageBox.Show("Bitte überprüfen Sie die Daten!\r\n\r\n" + resultStr, "Fehler");
				vaList.Clear();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes copies of the local state into the caller's lists and the global list while the
		/// dialog stays open; later edits keep working on the local objects.
		/// </summary>
		private void buttonApply_Click(object sender, RoutedEventArgs e) {
			try {
				if (questionForCancellation()) {
					return;
				}

				// Clears everything first, so entries deleted in the dialog disappear from the
				// caller's lists too.
				pOrgFctList.Clear();
				pOrgMatList.Clear();
				pOrgScalarList.Clear();
				pOrgVAList.Clear();
				MCVarious.vaCoordSys_List.Clear();

				foreach (MCFct mcFct in localFctList) {
					pOrgFctList.Add(mcFct.getCopy());
				}
				foreach (MCMat myMat in localMatList) {
					pOrgMatList.Add((MCMat)myMat.getCopy());
				}
				foreach (MCScalar myScalar in localScalarList) {
					pOrgScalarList.Add((MCScalar)myScalar.getCopy());
				}
				// Each system goes into the global list, and user-defined ones also go into
				// pOrgVAList, the same object in both.
				foreach (VACoordSys vaCs in localCoordSysList) {
					VACoordSys vaNewCs = (VACoordSys)vaCs.getCopy();
					MCVarious.vaCoordSys_List.Add(vaNewCs);
					if (vaCs.getVACoordSysType() == VACoordSys.VACoordSys_Type.USER_DEFINED) {
						pOrgVAList.Add(vaNewCs);
					}
				}
				// Coordinate systems in localVAList are skipped here, since pOrgVAList already got
				// them from localCoordSysList.
				foreach (VAElement vaElem in localVAList) {
					if (!vaElem.isCoordSys()) {
						pOrgVAList.Add(vaElem.getCopy());
					}
				}

				// Attaching runs after all lists are refilled, so elements can find the new
				// systems.
				dialogDataChanged = true;
				attachAllVAElementsToNewCoordSys(pOrgVAList, Const_Max_ReferenceListCount);
			} catch (Exception exc) {
				showStdExceptionMessage(exc);
			}
		}

		/// <summary>
		/// Drops the working copies and closes; whatever Apply already wrote back stays in place.
		/// </summary>
		private void buttonCancel_Click(object sender, RoutedEventArgs e) {
			try {
				if (questionForCancellation()) {
					return;
				}

				localFctList.Clear();
                localMatList.Clear();
                localScalarList.Clear();
                localVAList.Clear();
                localCoordSysList.Clear();
                this.Close();
			} catch (Exception exc) {
				showStdExceptionMessage(exc);
			}
		}

		/// <summary>
		/// Hands the local objects themselves to the caller's lists and the global list, not
		/// copies, then clears the local lists and closes with DialogResult true.
		/// </summary>
		private void buttonOk_Click(object sender, RoutedEventArgs e) {
			try {
				if (questionForCancellation()) {
					return;
				}

				pOrgFctList.Clear();
                pOrgMatList.Clear();
                pOrgScalarList.Clear();
                pOrgVAList.Clear();
				MCVarious.vaCoordSys_List.Clear();

				// The same split as in Apply: user-defined systems go into pOrgVAList, and
				// non-system elements come from localVAList.
				foreach (MCFct myFct in localFctList) {
                    pOrgFctList.Add(myFct);
                }
                foreach (MCMat myMat in localMatList) {
                    pOrgMatList.Add(myMat);
                }
                foreach (MCScalar myScalar in localScalarList) {
                    pOrgScalarList.Add(myScalar);
                }

				foreach (VACoordSys vaCs in localCoordSysList) {
					MCVarious.vaCoordSys_List.Add(vaCs);
					if (vaCs.getVACoordSysType() == VACoordSys.VACoordSys_Type.USER_DEFINED) {
						pOrgVAList.Add(vaCs);
					}
				}
				foreach (VAElement vaElem in localVAList) {
					if (!vaElem.isCoordSys()) {
						pOrgVAList.Add(vaElem);
					}
				}

				// Only the local lists are cleared; the objects live on in the caller's lists.
				localFctList.Clear();
				localMatList.Clear();
				localScalarList.Clear();
				localVAList.Clear();
				localCoordSysList.Clear();

				attachAllVAElementsToNewCoordSys(pOrgVAList, Const_Max_ReferenceListCount);

				// Setting DialogResult on a window shown with ShowDialog already closes it.
				DialogResult = true;
                this.Close();
            } catch (Exception exc) {
				showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

		/// <summary>
		/// F1 opens the help file at the coordinate-system keyword, and Escape acts like Cancel.
		/// </summary>
		private void Window_KeyDown(object sender, KeyEventArgs e) {
			if (e.Key == Key.F1) {
				System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Koordinatensysteme");
			} else if (e.Key == Key.Escape) {
				buttonCancel_Click(sender, null);
			}
		}

		/// <summary>
		/// Blocks closing while a calculation still runs and the user doesn't cancel it.
		/// </summary>
		private void Window_Closing(object sender, CancelEventArgs e) {
			try {
				if (questionForCancellation()) {
					e.Cancel = true;
					return;
				}
				// After an Apply, the caller gets DialogResult true however the window is closed.
				if (dialogDataChanged) {
					DialogResult = true;
				}
			} catch (Exception exc) {
				showStdExceptionMessage(exc);
			}
		}

	}
}
