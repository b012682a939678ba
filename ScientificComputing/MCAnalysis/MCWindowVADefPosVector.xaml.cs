/*
 * Lets the user edit position vectors on working copies of the caller's scalar, matrix, function
 * and vector-analysis lists, and writes those copies back only through Apply or OK. When a vector
 * is passed in, the dialog runs in exclusive mode: only that vector is offered, with a choice of
 * the Cartesian system or its own, and each result is held in memPosVector until it is copied into
 * the caller's object. A set runs through getDataItem and validationCheck, then
 * symbolicActionWorker on a Task, which posts its result to showSymbolicActionWorkerResult on the
 * UI thread for merging. Every state-changing action first calls questionForCancellation and stops
 * while a calculation is still running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

/*******************************************************************************************************************************

 Description       : WindowDialog (MessageCalc-Window)

*******************************************************************************************************************************/

namespace MCAnalysis
  {
  public partial class MCWindowVADefPosVector : Window
    {
    /**************************************************************************************************************************/

    #region Attributes 
    //=====================

    #region Organizational Content
    //==============================

    List<MCScalar>       pOrgScalarList;    // list of scalars for input/output (original element)
    /// <summary>
    /// The original lists belong to the caller; only Apply and OK change them, by clearing them and
    /// refilling them from the local lists.
    /// </summary>
    List<MCMat>          pOrgMatList;       // memory for matrices
    List<MCFct>          pOrgFctList;       // memory for functions
    List<VAElement>      pOrgVAList;        // memory for vector analysis elements

    /// <summary>
    /// The local lists are filled in the constructor through getCopy, so all edits in the dialog
    /// stay here until Apply or OK.
    /// </summary>
    List<MCScalar>       localScalarList;   // a list for input/output in the Dialog
    List<MCMat>          localMatList;      // a list for Mat. in the Dialog
    List<MCFct>          localFctList;      // a list for Fct. in the Dialog
    List<VAElement>      localVAList;       // a list for VA elements in the Dialog

    /// <summary>
    /// Kept in step with comboBoxCoordSys.Items: both are always appended together, so a combo
    /// SelectedIndex also indexes this list.
    /// </summary>
    List<VACoordSys>     vaCoordSysComboList;

    /// <summary>
    /// Set only by Apply in list mode; Window_Closing then sets DialogResult to true, so the caller
    /// sees the change even if the dialog is later closed through Cancel or Escape.
    /// </summary>
    Boolean              dialogDataChanged; //a flag if the element data (and value) has been changed

    MCOptions            mcOpt;
    /// <summary>
    /// Built on the original lists in the constructor. getDataItem replaces it with one built on
    /// the local lists for non-draft vectors, and the worker evaluates with whichever instance is
    /// current.
    /// </summary>
    MCExpressionEval     mcExpressionEval;

    /// <summary>
    /// The vector being shown: the caller's object in exclusive mode, otherwise the element of
    /// localVAList that matches the selected name.
    /// </summary>
    VAPosVector          vaPosVector;   // element for position vectors element
    /// <summary>
    /// Stays null until a set succeeds in exclusive mode; Apply and OK copy it into vaPosVector
    /// only when it is not null.
    /// </summary>
    VAPosVector          memPosVector;

    /// <summary>
    /// Null until the first set; it is passed to MCTask.questionForCancellation and
    /// MCTask.waitForTask.
    /// </summary>
    Task                 symbolicActionWorker_Task;  // evaluation done with the selected Symbolic Calc Engine , (Most) MathNet or CAS

    /// <summary>
    /// Saved so dialogIsEnabled can restore it after showing the wait cursor.
    /// </summary>
    Cursor               orgCursor;

    /// <summary>
    /// True when the constructor received a vector, which selects exclusive mode for every handler.
    /// </summary>
    bool isExclusive { get; set; }

    #endregion

    //data passed to and from the worker task
    private class MCSymbolicObjPassed
      {
      /// <summary>
      /// The worker writes rc and excStr, and showSymbolicActionWorkerResult reads them only after
      /// the worker has posted it to the dispatcher, so no field is used by both threads at once.
      /// </summary>
      public VAPosVector                vaVector;
      public VAPosVector.VAVectorError  rc;
      public string                     excStr;

      /// <summary>
      /// Starts with rc UNDEF and an empty excStr; the result handler treats an empty excStr as an
      /// error without an exception message.
      /// </summary>
      public MCSymbolicObjPassed()
        {
        vaVector = null;
        rc       = VAPosVector.VAVectorError.UNDEF;
        excStr   = string.Empty;
        }
      }

    #endregion

    /**************************************************************************************************************************/

    #region Constructors and Initializers 
    //======================================
    public MCWindowVADefPosVector(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, List<VAElement> pOVAL, String name, VAPosVector vaPV = null)
       {
       // Copies the caller's lists and fills both combo boxes. The order of steps matters: the
       // local lists must exist before update_ComboBoxVectorName reads localVAList.
       InitializeComponent();
       var uriSource = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);   Icon = BitmapFrame.Create(uriSource); 

       symbolicActionWorker_Task = null;

       // Read right after InitializeComponent, before any wait cursor has been set.
       orgCursor     = Cursor;   
       mcOpt         = MCOptions.getMainOptionElement();

       pOrgScalarList = pOSL;
       pOrgMatList    = pOML;
       pOrgFctList    = pOFL;
       pOrgVAList     = pOVAL;

       localScalarList = new List<MCScalar>();
       localMatList    = new List<MCMat>();
       localFctList    = new List<MCFct>();
       localVAList     = new List<VAElement>();

       vaCoordSysComboList = new List<VACoordSys>();
       
       dialogDataChanged = false;

       vaPosVector      = vaPV;
       isExclusive      = (vaPV != null);

       memPosVector   = null;

       // Build GUI-Greek-Symbolic-Arrangement
       // GriechischeBuchstabenBoxen mit Buchstaben füllen
       textBox_ru.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
       // Each text box gets both small and capital Greek letters.
       textBox_ru.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
       textBox_rv.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
       textBox_rv.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
       textBox_rw.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
       textBox_rw.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

       // This evaluator sees the caller's lists, not the local copies, until getDataItem replaces
       // it.
       mcExpressionEval = new MCExpressionEval(pOrgScalarList, pOrgMatList, pOrgFctList);      
       
    
       //Copy original lists
       if (pOrgFctList != null)
          {
          // A null original list is skipped, so its local list stays empty.
          foreach (MCFct fct in pOrgFctList)
             {
             localFctList.Add(fct.getCopy());
             }
          }

       if (pOrgMatList != null)
          {
          foreach (MCMat mat in pOrgMatList)
             {
             localMatList.Add(mat.getCopy());
             }
          }

       if (pOrgScalarList != null)
          {
          foreach (MCScalar scalar in pOrgScalarList)
             {
             localScalarList.Add(scalar.getCopy());
             }
          }

       if (pOrgVAList != null)
          {
          foreach (VAElement vaE in pOrgVAList)
             {
             localVAList.Add(vaE.getCopy());
             }
          }

       // Exclusive mode: the name is fixed, New and Delete are disabled, and the coordinate combo
       // lists Cartesian first, then the vector's own system if it is neither Cartesian nor a
       // draft.
       if (isExclusive)
          {
          comboBoxVectorName.Items.Add(vaPosVector.name);
          comboBoxVectorName.IsEditable = false;
          buttonDeleteVector.IsEnabled   = false;
          buttonNewVector.IsEnabled      = false;

          comboBoxCoordSys.Items.Add(MCVarious.vaCoordSys_Kartesian.name);
          vaCoordSysComboList.Add(MCVarious.vaCoordSys_Kartesian);

          // A draft non-Cartesian system is not added, so the vector can then be shown only
          // through its Cartesian values.
          if (vaPosVector.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN)
             { 
             if (vaPosVector.vaCoordSys?.isDraft == false)
                {
                vaCoordSysComboList.Add(vaPosVector.vaCoordSys);
                comboBoxCoordSys.Items.Add(vaPosVector.vaCoordSys.name);
                }
            }

          comboBoxVectorName.SelectedIndex = 0;
          // Selects the last entry. For a non-draft non-Cartesian system there are two entries, so
          // index 1, the vector's own system, is chosen; otherwise index 0, Cartesian.
          comboBoxCoordSys.SelectedIndex   = comboBoxCoordSys.Items.Count - 1;
          }
       else
          {
          // List mode offers every non-draft system; a null entry is also skipped, because
          // cs?.isDraft == false is false for null.
          foreach (VACoordSys cs in MCVarious.vaCoordSys_List)
             {
             if (cs?.isDraft == false)
                {
                vaCoordSysComboList.Add(cs);
                comboBoxCoordSys.Items.Add(cs.name);
                }
             }

          // This raises comboBoxCoordSys_SelectionChanged while vaPosVector may still be null, so
          // only the labels are set.
          comboBoxCoordSys.SelectedIndex   = 0;
          // Selects the entry that matches name, or index -1 when no position vector has that
          // name.
          update_ComboBoxVectorName(name);

          // With no name given and at least one position vector, the first one is selected and
          // shown through the name-selection handler.
          if ((name.Length == 0) && (comboBoxVectorName.Items.Count > 0))
             {
             comboBoxVectorName.SelectedIndex = 0; 
             }
          }
       }

    #endregion

    /**************************************************************************************************************************/  

    #region Private methods 
    //=================================

    private void showStdExceptionMessage(Exception exc, string msgFirst = "")
      {
      MCVarious.showStdExceptionMessage(exc, msgFirst);
      }

    /// <summary>
    /// Sets the definition labels from the system's variable names and, when cp belongs to the
    /// shown system, fills the text boxes from r_uvw. For a Cartesian system it fills them from
    /// r_kart. In every other case the text boxes and value labels keep their earlier content. The
    /// value labels show "n.b." for drafts or a missing matrix.
    /// </summary>
    private void fillWithVectorData(VAPosVector cp, VACoordSys vaCoordSys)
       {
       MCOptions mcOpt = MCOptions.getMainOptionElement();

       string valuesNotAvailableStr = "n.b.";

       if (vaCoordSys != null)
          {
          // For example, a system whose u holds "a", "b", "c" gives "Definition von r( a(), b(),
          // c() ):".
          labelDef.Content    = "Definition von r( " + vaCoordSys.u[0] + "(), " + vaCoordSys.u[1] + "(), " + vaCoordSys.u[2] + "() ):";  

          labelDef_ru.Content = vaCoordSys.u[0] + "():";
          labelDef_rv.Content = vaCoordSys.u[1] + "():";
          labelDef_rw.Content = vaCoordSys.u[2] + "():";
          }
       else
          {
          labelDef.Content    = "Definition von r( u, v, w ):";  

          labelDef_ru.Content = "u:";
          labelDef_rv.Content = "v:";
          labelDef_rw.Content = "w:";
          }

       //if selected vaPosVector is present in current vaCoordSys
       if (cp != null && vaCoordSys != null)
          {
          // The vector is defined in this system, so its r_uvw components are the user's own
          // input.
          if (vaCoordSys.Equals(cp.vaCoordSys))
             {
             // A null r_uvw gives empty boxes through ?. and ??, not an exception.
             textBox_ru.Text     = cp.r_uvw?.m[0, 0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;
             textBox_rv.Text     = cp.r_uvw?.m[1, 0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;
             textBox_rw.Text     = cp.r_uvw?.m[2, 0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;

             label_ru_Value.Content = (cp.isDraft || cp.r_uvw == null) ? valuesNotAvailableStr : cp.r_uvw.m[0, 0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
             label_rv_Value.Content = (cp.isDraft || cp.r_uvw == null) ? valuesNotAvailableStr : cp.r_uvw.m[1, 0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
             label_rw_Value.Content = (cp.isDraft || cp.r_uvw == null) ? valuesNotAvailableStr : cp.r_uvw.m[2, 0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
             
             checkBoxDraft.IsChecked = cp.isDraft; 
             }
          //if selected vaPosVector is not present in current vaCoordSys
          else
             {
             // In any other foreign system nothing is filled, because only the Cartesian form
             // r_kart is available.
             if (vaCoordSys.getVACoordSysType() == VACoordSys.VACoordSys_Type.KARTESIAN) //at least "draft" can be set for kartesian system
                {
                textBox_ru.Text = cp.r_kart?.m[0, 0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;
                textBox_rv.Text = cp.r_kart?.m[1, 0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;
                textBox_rw.Text = cp.r_kart?.m[2, 0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;

                label_ru_Value.Content = (cp.isDraft || cp.r_kart == null) ? valuesNotAvailableStr : cp.r_kart.m[0, 0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                label_rv_Value.Content = (cp.isDraft || cp.r_kart == null) ? valuesNotAvailableStr : cp.r_kart.m[1, 0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                label_rw_Value.Content = (cp.isDraft || cp.r_kart == null) ? valuesNotAvailableStr : cp.r_kart.m[2, 0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);

                checkBoxDraft.IsChecked = cp.isDraft;
                }
             }            
          }
       }

    /// <summary>
    /// Loads the vector chosen by name. If the coordinate combo already shows the vector's system,
    /// the data is filled in directly. Otherwise the combo is switched to that system by name, and
    /// its own handler fills the data.
    /// </summary>
    private void comboBoxVectorName_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
      {
      try
         {
         // Exclusive mode is skipped because its single name never changes. Index -1 also occurs
         // while update_ComboBoxVectorName clears and rebuilds the items.
         if ( (isExclusive == false) && (comboBoxVectorName.SelectedIndex > -1) && (comboBoxVectorName.SelectedItem != null))
            { 
            string vectorName = comboBoxVectorName.SelectedItem.ToString();
            // The isPosVector filter makes the cast valid; Find gives null when no position vector
            // has that name, and then nothing is shown.
            vaPosVector = (VAPosVector) localVAList.Find(x => x.isPosVector() && (String.Compare(x.name, vectorName) == 0));

            if (vaPosVector != null)
               {
               //if vaCoordSys remains selected and not changed over comboBoxVectorName - change, 
               //then we can set textboxes content and adjust isDraft flag
               if ((comboBoxCoordSys.SelectedIndex > -1) && vaCoordSysComboList[comboBoxCoordSys.SelectedIndex].Equals(vaPosVector.vaCoordSys))
                  {
                  fillWithVectorData(vaPosVector, vaPosVector.vaCoordSys); 
                  }
               //according to change over comboBoxVectorName, change vaCoordSys selected too
               else
                  {
                  //triggers the comboBoxCoordSys_SelectionChanged event
                  comboBoxCoordSys.SelectedItem = vaPosVector.vaCoordSys?.name; 
                  }
               }
            }
         }
      catch(Exception exc)
         {
         showStdExceptionMessage(exc);
         }
      }  //endOf comboBoxVectorName_SelectionChanged

    //triggered by changes of vaCoordSys 
    private void comboBoxCoordSys_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
      {
      // Shows the current vector in the newly chosen system when that system is Cartesian or the
      // vector's own system; in any other system it sets only the labels.
      try
         {
         if (comboBoxCoordSys.SelectedIndex < 0)
            {
            return;
            }

         //update textBoxes with vector of new vaCoordSys
         if (comboBoxCoordSys.SelectedIndex < vaCoordSysComboList.Count)
            {
            // The index is within range because of the check above, and the combo items and
            // vaCoordSysComboList are kept in step.
            VACoordSys w = vaCoordSysComboList[comboBoxCoordSys.SelectedIndex];

            if (w.getVACoordSysType() == VACoordSys.VACoordSys_Type.KARTESIAN || w.Equals(vaPosVector?.vaCoordSys))
               {
               fillWithVectorData(vaPosVector, w);
               }
            else
               {
               // Passing null keeps the text boxes unchanged, so the user can type a new
               // definition for this system.
               fillWithVectorData(null, w);
               }
            }
         }
      catch (Exception exc)
         {
         showStdExceptionMessage(exc);
         }

      } //endOf  comboBoxCoordSys_SelectionChanged

    /// <summary>
    /// In exclusive mode this only refreshes the display, preferring the last computed result in
    /// memPosVector. In list mode it rebuilds the name list from localVAList and selects name.
    /// Setting SelectedIndex raises comboBoxVectorName_SelectionChanged, which loads the vector.
    /// </summary>
    private void update_ComboBoxVectorName(string name)
      {
      if (isExclusive == true)
         {
         //update textBoxes with vector of new CoordSys, when position vector is present in that coordinate system
         if (comboBoxCoordSys.SelectedIndex > -1)
            {
            VAPosVector vaPVtoShow = memPosVector ?? vaPosVector;
            fillWithVectorData(vaPVtoShow, vaCoordSysComboList[comboBoxCoordSys.SelectedIndex]);
            }

          return;
          }

      // Stays -1 when no position vector has that name, as after a delete, which leaves nothing
      // selected.
      int selectedIdx = -1;
      comboBoxVectorName.Items.Clear();
      foreach (VAElement vaE in localVAList)
         {
         if (vaE.isPosVector())
            {
            comboBoxVectorName.Items.Add(vaE.name);
            if (string.Compare(vaE.name, name) == 0)
               {
               selectedIdx = comboBoxVectorName.Items.Count - 1;
               }
            }
         } //endforeach

      comboBoxVectorName.SelectedIndex = selectedIdx;
      } //endOf update.. Property Selection Combobox

    /// <summary>
    /// Collects every problem into one message and shows it in a message box, returning false in
    /// that case. The name is always checked, with the limit 16 passed to isValidName. Drafts skip
    /// the checks on system and content; non-draft vectors need a system and an r_uvw of 3 rows by
    /// 1 column with all three entries set.
    /// </summary>
    private bool validationCheck(VAPosVector vaVector)
       {
       bool retValue = true;
       string str = string.Empty;

       MCExpression.isValidName(vaVector.name, ref str, null, 16);

       if (vaVector.isDraft == false)
          {
          if (vaVector.vaCoordSys == null)
             {
             str += "- Koordinatensystem ist nicht angegeben.\r\n";
             }

          if (vaVector.r_uvw == null)
             {
             str += "- Der Vektor wurde nicht initialisiert!\r\n";
             }
          else if (vaVector.r_uvw.m == null || vaVector.r_uvw.rows != 3 || vaVector.r_uvw.columns != 1)
             {
             str += "- Der Vektor wurde fehlerhaft initialisiert!\r\n";
             }
          else if (vaVector.r_uvw.m[0, 0] == null || vaVector.r_uvw.m[1, 0] == null || vaVector.r_uvw.m[2, 0] == null)
             {
             str += "- Der Vektor wurde nicht mit Daten initialisiert!\r\n";
             }
          }

       if (str.Length > 0)
          {
          MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + str, "Fehler");
          retValue = false;
          }

       return retValue;
       }

    /// <summary>
    /// Builds a new vector from the screen: the name typed or selected, the selected system, and
    /// the three texts turned into scalars ru, rv and rw. It returns null when no system is
    /// selected. For non-draft vectors it also fills r_kart and adds coordinate-system errors to
    /// rc_str, which makes buttonAction_Click refuse the set.
    /// </summary>
    private VAPosVector getDataItem(ref string rc_str)
       {
       VACoordSys vacs = null;
       int selectedCoordSys = comboBoxCoordSys.SelectedIndex;
       if (selectedCoordSys > -1 && selectedCoordSys < vaCoordSysComboList.Count)
          {
          vacs = vaCoordSysComboList[selectedCoordSys];
          }
       else
          {
          return null;
          }

       // Text, not SelectedItem, so a name typed into the editable combo becomes a new vector.
       VAPosVector newVAPosVector   = new VAPosVector(comboBoxVectorName.Text, vacs);

       newVAPosVector.r_uvw.m[0, 0] = new MCScalar("ru", MCExpression.prepareForProcessing(textBox_ru.Text));
       newVAPosVector.r_uvw.m[1, 0] = new MCScalar("rv", MCExpression.prepareForProcessing(textBox_rv.Text));
       newVAPosVector.r_uvw.m[2, 0] = new MCScalar("rw", MCExpression.prepareForProcessing(textBox_rw.Text));

       // Check for Draft Control
       if (vacs.isDraft)
          {
          // A draft system forces the draft flag, and the check box is updated to show it.
          checkBoxDraft.IsChecked = true;
          }

       newVAPosVector.isDraft = checkBoxDraft.IsChecked == true;

       if (newVAPosVector.isDraft == false)
          {
          // Rebuilt on the local lists so expressions can use symbols created or changed in this
          // dialog.
          mcExpressionEval = new MCExpressionEval(localScalarList, localMatList, localFctList);
          MCExpressionPlausibility epc = new MCExpressionPlausibility(mcExpressionEval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);

          if (vacs.validationCheck(mcExpressionEval, ref rc_str))
             {
             // Only a system that passes its own check registers its scalars in the local lists.
             vacs.registerScalars(localScalarList, localMatList, localFctList);
             mcExpressionEval.fillSymbolList(localScalarList, localMatList, localFctList);
             }

          // Converts the uvw definition into the Cartesian form, which is then given to the
          // plausibility check.
          newVAPosVector.substituteUVWToKartesian();
          epc.checkPlausibility(newVAPosVector.r_kart);
          } //endif

       return newVAPosVector;
       }

    /// <summary>
    /// Locks the inputs during a calculation while the buttons stay enabled, so a click still
    /// reaches questionForCancellation. The token reset runs on both calls, which gives each task a
    /// fresh token.
    /// </summary>
    void dialogIsEnabled(Boolean isEn)
      {
      comboBoxVectorName.IsEnabled = isEn;
      comboBoxCoordSys.IsEnabled   = isEn;
      checkBoxDraft.IsEnabled      = isEn;

      textBox_ru.IsEnabled         = isEn;
      textBox_rv.IsEnabled         = isEn;
      textBox_rw.IsEnabled         = isEn;

      //Wind..Cursor
      Cursor = isEn ? orgCursor : Cursors.Wait;

      MCTask.resetCtsAndToken();
      }

    /// <summary>
    /// Asks for a new name with MCWindowVADefUniversalName, which receives localVAList. It counts
    /// position vectors before and after the dialog. If the count grew, the last position vector in
    /// the list is taken as the new one and gets the current screen definition while keeping its
    /// own name. For example, 3 before and 4 after means a new vector was added.
    /// </summary>
    private void buttonNewVector_Click(object sender, RoutedEventArgs e)
       {
       try
          {
          if (questionForCancellation())
             {
             return;
             }

          string rc_str                 = string.Empty;
          // Counted before the name dialog runs.
          Int32  vaVectorPreviousNumber = localVAList.Count(vaElement => vaElement.isPosVector());

          //case vaPosVector is valid - to copy it in new vectorName - but only vaPostVector is valid (not empty)
          VAPosVector vaP = getDataItem(ref rc_str);

          //at last display, the definition of name for new vaElement of type vaPV ..
          MCWindowVADefUniversalName wvmn = new MCWindowVADefUniversalName(MCWindowVADefUniversalName.MCUniversalType.POSITIONVECTOR, localScalarList, localMatList, localFctList, localVAList);
          // The screen data in vaP was read before this modal dialog, so whatever it does to the
          // list cannot change it.
          wvmn.ShowDialog();

          Int32 vaVectorActualNumber = localVAList.Count(vaElement => vaElement.isPosVector());

          //case  vaPosVector is valid - to copy it in new vectorName - and new vaPos is really new - not only reselecting the actual - but carefully
          if (vaVectorPreviousNumber != vaVectorActualNumber)
             {
             //get the name of new Vector, used freshly..
             VAPosVector newVaPV = (VAPosVector)localVAList.Last(vaElement => vaElement.isPosVector());
             if (vaP != null)
                {
                //..to ensure, that freshly defined, not all new fields from screen data are overwritten with empty data
                string newVaPVName = newVaPV.name;
                // copyTo also copies the name, which is why the saved name is written back on the
                // next line.
                vaP.copyTo(newVaPV);
                newVaPV.name = newVaPVName; //reset name after copy
                }

             //update ListComboBox .. - thought, to get newVaPV as SelectedItem
             update_ComboBoxVectorName(newVaPV.name);
             }
          } 
          catch (Exception exc)
          {
          showStdExceptionMessage(exc);
          }
      } //endOf  buttonNewVector_Click

    /// <summary>
    /// Setting and the action button take the same path.
    /// </summary>
    private void buttonSetVector_Click(object sender, RoutedEventArgs e)
      {
      buttonAction_Click(sender, e);
      }

    /// <summary>
    /// Deletes the element named in the combo text only if it is a position vector; for any other
    /// element type an exception is thrown and reported as a message. After removal the name no
    /// longer matches, so nothing stays selected and the text boxes keep their content.
    /// </summary>
    private void buttonDeleteVector_Click(object sender, RoutedEventArgs e)
      {
      try
         {
         if (questionForCancellation())
            {
            return;
            }

         //if vaPosVector is present in localVAList - we can delete it
         string name = comboBoxVectorName.Text;

         if (name.Length > 0)
            {
            VAElement vaE = localVAList.Find(x => String.Compare(x.name, name) == 0);

            if (vaE != null)
               {
               if (vaE.isPosVector())
                  {
                  localVAList.Remove(vaE);
                  update_ComboBoxVectorName(name);
                  }
               else
                  {
                  throw new Exception("Das zu löschende Element [" + name + "] ist kein OrtsVektor - und kann hier nicht gelöscht werden!");
                  }
               }
            } //endif
         }
      catch(Exception exc)
         {
         showStdExceptionMessage(exc);
         }
      }

    /// <summary>
    /// Every caller returns as soon as this gives true.
    /// </summary>
    private bool questionForCancellation()
      {
      string msg = "Angewählter Vorgang nicht möglich! Symbolische Berechnung dauert noch an!\r\n\r\nSoll die Berechnung abgebrochen werden?";
      return MCTask.questionForCancellation(symbolicActionWorker_Task, msg);
      }

    /// <summary>
    /// Reads and checks the screen data, then starts the numeric evaluation on a Task and returns
    /// at once. validationCheck shows its own message; a null vector or a non-empty rc_str leads to
    /// the generic message. The result is merged later by showSymbolicActionWorkerResult.
    /// </summary>
    private void buttonAction_Click(object sender, RoutedEventArgs e)
      {
      MCOptions.getMainOptionElement();

      try
         {
         if (questionForCancellation())
            {
            return;
            }

         //--- check input boxes and create MCExpressions ...
         VAPosVector newVAPosVector;
         string rc_str = string.Empty;

         newVAPosVector = getDataItem(ref rc_str);

         if (newVAPosVector != null)
            { 
            if (!validationCheck(newVAPosVector))
               {
               return;
               }
            }

         if (newVAPosVector == null || rc_str.Length > 0)
            {
            MessageBox.Show("Bitte überprüfen Sie Ihre Eingaben!\r\nDie Eingabedaten sind unvollständig oder nicht gültig und können nicht zugewiesen werden.\r\n\n" + rc_str, "Fehler");
            return;
            }

         //--------------------------------------------------------------------------
         //pass the vector to the worker
         var mcObjPassed = new MCSymbolicObjPassed();
         mcObjPassed.vaVector = newVAPosVector;
         // Must come before StartNew, because it resets the token that StartNew receives.
         dialogIsEnabled(false);

         // call calc engine evaluating task as worker thread
         symbolicActionWorker_Task = Task.Factory.StartNew(() => symbolicActionWorker(mcObjPassed), MCTask.cancellationToken);

         //if ready symbolicActionWorker will call showSymbolicActionWorkerResult
         }
      catch (Exception exc)
         {
         // Re-enables the inputs if starting the task threw, since no result callback will come.
         dialogIsEnabled(true);
         showStdExceptionMessage(exc);
         }
      } //endOf  buttonAction_Click


    //is called automatically at end of worker thread of symbolicActionWorker
    delegate void showSymbolicActionWorkerResultDelegate(MCSymbolicObjPassed objPassed);
    /// <summary>
    /// Runs on the UI thread after the worker finishes. It waits for the task with
    /// MCTask.waitForTask, unlocks the inputs, then merges a successful vector. In exclusive mode
    /// the vector is stored as memPosVector; in list mode it replaces a same-named element of
    /// another type, updates the existing vector in place, or is appended. Errors are shown with
    /// their rc and, when present, the exception text.
    /// </summary>
    private void showSymbolicActionWorkerResult(MCSymbolicObjPassed mcObjPassed)
      {
      try
         {
         bool ret = MCTask.waitForTask(symbolicActionWorker_Task, MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG);

         // Re-enabled before the result check, so the dialog is unlocked even after a failed or
         // cancelled run.
         dialogIsEnabled(true);

         if (ret == false)
            {
            return;   
            }

         MCOptions.getMainOptionElement();

         VAPosVector.VAVectorError   rc = mcObjPassed.rc;
         VAPosVector     vaVector = mcObjPassed.vaVector;

         if (rc == VAPosVector.VAVectorError.NO_ERROR)
            {
            if (isExclusive == true)
               {
               memPosVector = (VAPosVector)vaVector.getCopy();
               }
            else
               {
               VAElement vaE = localVAList.Find(x => String.Compare(x.name, vaVector.name) == 0);

               if (vaE != null)
                  {
                  if (vaE.isPosVector() == false)
                     {
                     localVAList.Remove(vaE);
                     localVAList.Add(vaVector);
                     }
                  else
                     {
                     // Copies into the existing object, so the list keeps the same instance.
                     vaVector.copyTo((VAPosVector)vaE);
                     }
                  }
               else
                  {
                  localVAList.Add(vaVector);
                  }
               }

            // Rebuilding the list and selecting the name also refreshes the text boxes and values
            // through the selection handlers.
            update_ComboBoxVectorName(vaVector.name);
            }
         else if(mcObjPassed.excStr.Length == 0)
            {
            MessageBox.Show("Setzen mit Berechnung kehrt mit Fehlercode zurück!\r\n" + "[ rc = " + mcObjPassed.rc.ToString() + "]", "Fehler aufgetreten!");
            }
         else
            {
            MessageBox.Show("Exception aufgetreten!\r\n\r\n" + "[" + mcObjPassed.excStr + "]\r\nrc=[" + mcObjPassed.rc.ToString() + "]", "Fehler");
            }
         }
      catch(Exception exc)
         {
         showStdExceptionMessage(exc);
         }
      }


    //--------------------------------------------------------------------------------
    //symbolicActionWorker  runs at separate Task
    private void symbolicActionWorker(object obj_para)
      {
      // Runs off the UI thread. For non-draft vectors it evaluates r_uvw and r_kart and stores
      // their numeric values; drafts succeed without evaluation. An exception becomes CANCELED or
      // INTERNAL_ERROR, with its message kept in excStr.
      MCSymbolicObjPassed mcObjPassed = (MCSymbolicObjPassed)obj_para;

      try
         {
         VAPosVector vaVector = mcObjPassed.vaVector;

         //update numerical values 
         if (vaVector.isDraft == false)
            {
            MCSymTab res;

            // Uses the evaluator set by getDataItem, which is built on the local lists for
            // non-draft vectors.
            res = mcExpressionEval.eval(vaVector.r_uvw, 0);
            vaVector.r_uvw.getNumericValuesFrom(res.mcMat);

            res = mcExpressionEval.eval(vaVector.r_kart, 0);
            vaVector.r_kart.getNumericValuesFrom(res.mcMat);
            }

         mcObjPassed.rc = VAPosVector.VAVectorError.NO_ERROR;
         }
      catch (Exception exc)
         {
         mcObjPassed.rc = MCTask.isOperationCanceledException(exc) ? VAPosVector.VAVectorError.CANCELED : VAPosVector.VAVectorError.INTERNAL_ERROR;
         mcObjPassed.excStr = exc.Message;
         }

      //worker done .. now ..
      //otherwise error "calling thread cannot access this object because a different thread owns it"
      this.Dispatcher.BeginInvoke(new showSymbolicActionWorkerResultDelegate(showSymbolicActionWorkerResult), new object[] { mcObjPassed });
      }


    //Apply - copy local lists into the original lists .. and keep open
    private void buttonApply_Click(object sender, RoutedEventArgs e)
      {
      // Apply keeps the dialog open. In list mode the original lists are refilled with copies, so
      // the local objects stay separate from what the caller now holds and can be edited further.
      // In exclusive mode the last computed vector is copied into the caller's vector.
      try
         {
         if (questionForCancellation())
            {
            return;
            }

         if (isExclusive == false)
            {
            //clear original lists
            pOrgFctList.Clear();
            pOrgMatList.Clear();
            pOrgScalarList.Clear();
            pOrgVAList.Clear();

            //move local lists to original lists
            foreach (MCFct fct in localFctList)
               {
               pOrgFctList.Add(fct.getCopy());
               }

            foreach (MCMat mat in localMatList)
               {
               pOrgMatList.Add(mat.getCopy());
               }

            foreach (MCScalar scalar in localScalarList)
               {
               pOrgScalarList.Add(scalar.getCopy());
               }

            foreach (VAElement vae in localVAList)
               {
               pOrgVAList.Add(vae.getCopy());
               }

            // Makes Window_Closing report DialogResult true, whichever way the dialog is later
            // closed.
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

    //cancel - clear local names and don't copy local names into base
    private void buttonCancel_Click(object sender, RoutedEventArgs e)
      {
      // Drops the local lists without writing them back. A change applied earlier stays in the
      // caller's lists, and Window_Closing still reports it.
      try
         { 
         if (questionForCancellation())
            {
            return;
            }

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

    //OKB-Handle
    private void buttonOk_Click(object sender, RoutedEventArgs e)
      {
      // In list mode the local objects themselves are moved into the original lists, without
      // getCopy, since the dialog is closing; the local lists are then cleared. In exclusive mode
      // only the computed vector is copied, and DialogResult is not set here.
      try
         { 
         if (questionForCancellation())
            {
            return;
            }

         //assign new names to original names
         if (isExclusive == false)
            {
            pOrgFctList.Clear();
            pOrgMatList.Clear();
            pOrgScalarList.Clear();
            pOrgVAList.Clear();

            foreach (MCFct fct in localFctList)
               {
               pOrgFctList.Add(fct);
               }

            foreach (MCMat mat in localMatList)
               {
               pOrgMatList.Add(mat);
               }

            foreach (MCScalar scalar in localScalarList)
               {
               pOrgScalarList.Add(scalar);
               }

            foreach (VAElement vae in localVAList)
               {
               pOrgVAList.Add(vae);
               }

            localFctList.Clear();
            localMatList.Clear();
            localScalarList.Clear();
            localVAList.Clear();

            DialogResult = true;
            }
         else if (memPosVector != null)
            {
            memPosVector.copyTo(vaPosVector);
            }

         this.Close();
         }
      catch (Exception exc)
         {
         showStdExceptionMessage(exc);
         }
      }

    #endregion

    /**************************************************************************************************************************/

    #region WindowDialog-Event Handling 
    //=========================

    private void Window_KeyDown(object sender, KeyEventArgs e)
      {
      // F1 opens the help file at the keyword "Ortsvektoren"; Escape takes the same path as the
      // Cancel button.
      if (e.Key == Key.F1)
         {
         System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", 
                                               System.Windows.Forms.HelpNavigator.KeywordIndex,"Ortsvektoren");
         return;
         }

      if (e.Key == Key.Escape) 
         {
         buttonCancel_Click(sender, null);
         }
      }

    /// <summary>
    /// Runs for every close, including the title-bar button. While a calculation is running the
    /// user is asked, and the close is stopped when questionForCancellation gives true. An earlier
    /// Apply in list mode sets DialogResult to true.
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
      {
      try
         {
         if (questionForCancellation())
            {
            e.Cancel = true;
            return;
            }

         if (dialogDataChanged == true)
            {
            //leads to the same like buttonOk_Click
            this.DialogResult = true;
            }
         }
       catch(Exception exc)
         {
         showStdExceptionMessage(exc);
         }
      }
    #endregion

    }
  }
