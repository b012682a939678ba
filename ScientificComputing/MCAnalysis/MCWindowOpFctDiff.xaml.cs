/*
 * A WPF dialog that differentiates a function expression once or twice, each time with respect to
 * a chosen variable, either symbolically or numerically. It works on private copies of the
 * caller's scalar, matrix and function lists. The constructor copies the lists, and fillComboBoxen
 * fills the selectors and keeps numElementList matched to them. buttonAction_Click fills a passed
 * object and starts a background task; the worker writes a return code and result into that
 * object, and Dispatcher.Invoke hands it to a result method on the UI thread, which may store a
 * named result in the local lists. For numerics, updateNumericParameters moves chosen abstract
 * functions into the scalar list for the duration, and transferBackAbstractFcts reverses that.
 * Apply copies the local lists back to the caller, OK hands the local objects over and closes, and
 * Cancel discards them; most action handlers first call questionForCancellation so nothing starts
 * while a task runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Numerics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace MCAnalysis
{
	/// <summary>
	/// Interaktionslogik für MCWindowOpFctDiff.xaml
	/// </summary>
	public partial class MCWindowOpFctDiff : Window
	{
		/// <summary>
		/// The caller's lists; they are written only by Apply and OK, so edits made in this dialog
		/// stay local until then.
		/// </summary>
		List<MCScalar> pOrgScalarList;
		List<MCMat> pOrgMatList;
		List<MCFct> pOrgFctList;
		/// <summary>
		/// Working copies filled in the constructor; subdialogs edit these directly and stored
		/// results are placed here.
		/// </summary>
		List<MCScalar> localScalarList;
		List<MCMat> localMatList; 
		List<MCFct> localFctList;
		/// <summary>
		/// One entry per name usable as a differentiation variable: scalars, and abstract functions
		/// paired with a REAL INTERMEDIATE scalar of the same name.
		/// </summary>
		List<MCNumericDerivativeParameters.MCElement> numElementList;
		/// <summary>
		/// Set by Apply; Cancel and Window_Closing turn it into DialogResult so the caller learns
		/// its lists were already changed.
		/// </summary>
		bool dialogDataChanged;

		/// <summary>
		/// Last matrix result, shown through buttonViewResult; reset to null at the start of each
		/// calculation.
		/// </summary>
		private MCMat? mcMatResult;
		/// <summary>
		/// Shared with the numeric worker: the UI fills n and m with the chosen variables before
		/// the task starts, and the worker sets mcMat or mcFct on it.
		/// </summary>
		private MCNumericDerivativeParameters mcParameters;
		private Task numericActionWorker_Task;                           // numeric action calculation task
		private Task symbolicActionWorker_Task;                          // symbolic action calculation task
		/// <summary>
		/// Restored by dialogIsEnabled(true) after the wait cursor.
		/// </summary>
		private Cursor orgCursor;

		/// <summary>
		/// Carries the input from buttonAction_Click to numericActionWorker and carries rc, excStr,
		/// r2 and d_result or A back to showNumericActionWorkerResult; the UI thread touches it
		/// only before the task starts and after Dispatcher.Invoke.
		/// </summary>
		private class MCNumericObjPassed
		{
			public string? fctStr;
			public string? targetName;

			public MCExpressionSimplify? mcExpressionSimplify;
			public MCDerivative.MCDerivativeReturnCode rc;
			public string? excStr;
			public MCSymTab? r2;
			public MCScalar d_result;
			public MCMat? A;

			/// <summary>
			/// rc starts as UNDEF and d_result as zero until the worker sets them.
			/// </summary>
			public MCNumericObjPassed()
			{
				fctStr = string.Empty;
				targetName = string.Empty;
				mcExpressionSimplify = null;
				rc = MCDerivative.MCDerivativeReturnCode.UNDEF;
				excStr = string.Empty;
				r2 = null;
				d_result = new MCScalar(0.0);
				A = null;
			}
		}
		/// <summary>
		/// Symbolic counterpart of MCNumericObjPassed; it carries the two variable names in and an
		/// MCDerResult out instead of numeric values.
		/// </summary>
		private class MCSymbolicObjPassed
		{
			public string? fctStr;
			public string? targetName;

			public MCExpressionSimplify? mcExpressionSimplify;
			public MCDerivative.MCDerivativeReturnCode rc;
			public string? excStr;
			public MCSymTab? r2;
			public MCExpressionDerivative.MCDerResult? mcDerResult;
			public string? firstVarName;
			public string? secondVarName;

			public MCSymbolicObjPassed()
			{
				fctStr = string.Empty;
				targetName = string.Empty;
				mcExpressionSimplify = null;
				rc = MCDerivative.MCDerivativeReturnCode.UNDEF;
				excStr = string.Empty;
				r2 = null;
				mcDerResult = null;
				firstVarName = string.Empty;
				secondVarName = string.Empty;
			}
		}

		/// <summary>
		/// Each element is copied with getCopy, so closing with Cancel leaves the caller's objects
		/// untouched; a null list leaves its local list empty. The result controls stay hidden
		/// until a calculation finishes.
		/// </summary>
		public MCWindowOpFctDiff( List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL )
		{
			InitializeComponent();

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

			orgCursor = Cursor;
			numericActionWorker_Task = null;
			symbolicActionWorker_Task = null;

			pOrgScalarList = pOSL;
			pOrgMatList = pOML;
			pOrgFctList = pOFL;

			localScalarList = new List<MCScalar>();
			localMatList = new List<MCMat>();
			localFctList = new List<MCFct>();
			numElementList = new List<MCNumericDerivativeParameters.MCElement>();

			dialogDataChanged = false;
			mcMatResult = null;
			mcParameters = new MCNumericDerivativeParameters();

			textBoxFct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
			textBoxFct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);

			textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
			textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
			// Default target name; an empty target still calculates, but the result is not stored.
			textBoxTarget.Text = "D_Fct";

			if( pOrgScalarList != null )
				foreach( MCScalar sc in pOrgScalarList )
					localScalarList.Add( sc.getCopy() );

			if( pOrgFctList != null )
				foreach( MCFct f in pOrgFctList )
                   localFctList.Add( f.getCopy() );

			if( pOrgMatList != null )
				foreach( MCMat m in pOrgMatList )
					localMatList.Add( m.getCopy() );

			labelEqualResult.Visibility = Visibility.Hidden;
			buttonViewResult.Visibility = Visibility.Hidden;
			labelViewResult.Visibility = Visibility.Hidden;
			textBoxDerivative.Text = string.Empty;
		}

		void showStdExceptionMessage( Exception exc, string msgFirst = "" )
		{
			MCVarious.showStdExceptionMessage(exc, msgFirst);
		}

		/// <summary>
		/// Index 0 is the "&lt;keine Auswahl&gt;" placeholder, so all three selectors start with
		/// nothing chosen.
		/// </summary>
		private void Window_Loaded( object sender,System.Windows.RoutedEventArgs e )
		{
		try
		{			
			fillComboBoxen();

			comboBoxFirstVar.SelectedIndex = 0;
			comboBoxSecondVar.SelectedIndex = 0;
			comboBoxFct.SelectedIndex = 0;
		}
		catch( Exception exc )
		{
			showStdExceptionMessage( exc );
		}
		}

		/// <summary>
		/// Rebuilds the three selectors from the local lists and restores the previous selections
		/// by name. While listing scalars and abstract functions it merges them into
		/// numElementList. A missing name is added. An existing entry is replaced only if it came
		/// from the other kind, so if "x" was an abstract function and is now a scalar, its entry
		/// switches to the scalar; entries of the same kind are kept.
		/// </summary>
		private void fillComboBoxen()
		{
			// Saved because setting comboBoxFct.SelectedItem below raises
			// comboBoxFct_SelectionChanged, which overwrites textBoxFct; restoring it keeps the
			// user's own edits.
			string fctOld = textBoxFct.Text;
			string firstVarTmp = comboBoxFirstVar.SelectedItem == null ? string.Empty : comboBoxFirstVar.SelectedItem.ToString()!;
			string secondVarTmp = comboBoxSecondVar.SelectedItem == null ? string.Empty : comboBoxSecondVar.SelectedItem.ToString()!;
			string FctTmp = comboBoxFct.SelectedItem == null ? string.Empty : comboBoxFct.SelectedItem.ToString()!;

			comboBoxFirstVar.Items.Clear();
			comboBoxSecondVar.Items.Clear();
			comboBoxFct.Items.Clear();

			// Placeholder at index 0; the handlers treat only SelectedIndex > 0 as a real choice.
			comboBoxFirstVar.Items.Add( "<keine Auswahl>" );
			comboBoxSecondVar.Items.Add( "<keine Auswahl>" );
			comboBoxFct.Items.Add( "<keine Auswahl>" );

			foreach( MCScalar sc in localScalarList )
			{
				comboBoxFirstVar.Items.Add( sc.name );
				comboBoxSecondVar.Items.Add( sc.name );

				MCNumericDerivativeParameters.MCElement numEle = new MCNumericDerivativeParameters.MCElement();
				numEle.diffVarScalar = sc;
				MCNumericDerivativeParameters.MCElement? element = numElementList.Find( x => string.Compare( x.diffVarScalar.name,sc.name ) == 0 );
				if( element == null )
					numElementList.Add( numEle );
				else if( element.diffVarAbFct != null )
					numElementList[numElementList.IndexOf( element )] = numEle;			// overwrite element already in the list
			}

			// Abstract functions become variable choices; DO_SUBSTITUTE functions are offered as
			// expressions to derive; functions of any other kind are not listed.
			foreach( MCFct f in localFctList )
				if( f.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT )
				{
					comboBoxFirstVar.Items.Add( f.name );
					comboBoxSecondVar.Items.Add( f.name );

					MCNumericDerivativeParameters.MCElement numEle = new MCNumericDerivativeParameters.MCElement();
					numEle.diffVarAbFct = f;
					// Same-named scalar that updateNumericParameters puts into the scalar list
					// when this function is chosen as a variable.
					numEle.diffVarScalar = new MCScalar( f.name,MCScalar.MCScalarType.INTERMEDIATE,MCScalar.MCScalarValueType.REAL );
					MCNumericDerivativeParameters.MCElement? element = numElementList.Find( x => string.Compare( x.diffVarScalar.name,f.name ) == 0 );
					if( element == null )
						numElementList.Add( numEle );
					else if( element.diffVarAbFct == null )
						numElementList[numElementList.IndexOf( element )] = numEle;     // overwrite element already in the numEle list
				}
				else if( f.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE )
					comboBoxFct.Items.Add( f.name );

			// Items were cleared above, so a name that no longer exists, or the empty string,
			// leaves that box without a selection (index -1).
			comboBoxFirstVar.SelectedItem = firstVarTmp;
			comboBoxSecondVar.SelectedItem = secondVarTmp;
			comboBoxFct.SelectedItem = FctTmp;

			textBoxFct.Text = fctOld;
		}

		/// <summary>
		/// Copies the stored fctStr of the chosen function into textBoxFct; the placeholder or no
		/// selection leaves the text unchanged. It is also called with null event args from the
		/// double-click handler.
		/// </summary>
		private void comboBoxFct_SelectionChanged( object sender,SelectionChangedEventArgs e )
		{
		try
		{			
			if( !(comboBoxFct.SelectedIndex > 0 && comboBoxFct.SelectedItem != null) )
				return;

			string fctName = comboBoxFct.SelectedItem.ToString()!;
			MCFct? f = localFctList.Find( x => string.Compare( x.name,fctName ) == 0 );
			if( f == null )
			{
				MessageBox.Show( "Die ausgewählte Funktion konnte nicht gefunden werden!","Datenfehler!" );
				return;
			}

			textBoxFct.Text = f.fctStr;
		}
		catch( Exception exc )
		{
			showStdExceptionMessage( exc );
		}
		}

		/// <summary>
		/// Reselecting the same item raises no SelectionChanged, so a double-click is the way to
		/// reload the function text after editing the box.
		/// </summary>
		private void comboBoxFct_MouseDoubleClick( object sender,MouseButtonEventArgs e )
		{
			comboBoxFct_SelectionChanged( sender,null! );
		}

		/// <summary>
		/// Refreshes the derivative preview label from the two variable selectors; index 0 or no
		/// selection counts as empty.
		/// </summary>
		private void comboBoxVariables_SelectionChanged( object sender, SelectionChangedEventArgs e )
		{
		try
		{			
			string firstVarName = comboBoxFirstVar.SelectedIndex > 0 ? comboBoxFirstVar.SelectedItem.ToString()! : string.Empty;
			string secondVarName = comboBoxSecondVar.SelectedIndex > 0 ? comboBoxSecondVar.SelectedItem.ToString()! : string.Empty;
			fillLabelDerivative( firstVarName,secondVarName );
		}
		catch( Exception exc )
		{
			showStdExceptionMessage( exc );
		}
		}

		/// <summary>
		/// Opens the function editor if the clicked box's text names a local function, otherwise
		/// the scalar editor. Both work directly on the local lists, and the selectors are rebuilt
		/// only when the editor returns true.
		/// </summary>
		private void comboBoxVariable_MouseDoubleClick( object sender,MouseButtonEventArgs e )
		{
		try
		{
				if( questionForCancellation() )
					return;
			string name = ((ComboBox)sender).Text;
			MCFct? fct = localFctList.Find( x => string.Compare( x.name,name ) == 0 );
			Window? wd = null;
			if( fct != null )
				wd = new MCWindowDefFct( localScalarList,localMatList,localFctList,name );
			else
				wd = new MCWindowDefScalar( localScalarList,localMatList,localFctList,name );

			if( wd != null && wd.ShowDialog().GetValueOrDefault() )
				fillComboBoxen();
		}
		catch( Exception exc )
		{
			showStdExceptionMessage( exc );
		}
		}

		/// <summary>
		/// With "x" and "y" the label reads "Diff2( f(...), x, y )"; with only the second set to
		/// "y" it reads "Diff( f(...), y )"; with neither it is cleared.
		/// </summary>
		void fillLabelDerivative( string firstVarName,string secondVarName )
		{
			string str = string.Empty;

			if( firstVarName.Length > 0 && secondVarName.Length > 0 )
				str = "Diff2( f(...), " + firstVarName + ", " + secondVarName + " )";
			else if( firstVarName.Length > 0 )
				str = "Diff( f(...), " + firstVarName + " )";
			else if( secondVarName.Length > 0 )
				str = "Diff( f(...), " + secondVarName + " )";

			labelDerivative.Content = str;
		}

		/// <summary>
		/// Returns false and shows the isValidName error text when the target name is rejected.
		/// </summary>
		private bool validationCheck( string targetName )
		{
			string errorString = string.Empty;
			bool ret = true;

			MCExpression.MCValidationNameCheckResult nameErr = MCExpression.isValidName( targetName,ref errorString);
			if( nameErr != MCExpression.MCValidationNameCheckResult.IS_OK )
			{
					MessageBox.Show( "Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errorString,"Fehler" );
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// Reverses updateNumericParameters. Each chosen abstract function that is absent from
		/// localFctList gets its same-named scalar removed and is added back as a function. n is
		/// then set to 0, so a second call does nothing.
		/// </summary>
		private void transferBackAbstractFcts()
		{
			if( mcParameters == null )
				return;

			for( int i = 0; i < mcParameters.n; i++ )
				if( mcParameters.isAbstractFct( i ) )
				{
					if( !localFctList.Contains( mcParameters.m[i].diffVarAbFct! ) )
					{
						localScalarList.RemoveAll( x => string.Compare( x.name,mcParameters.m[i].diffVarScalar.name ) == 0 );
						localFctList.Add( mcParameters.m[i].diffVarAbFct! );
					}
				}

			mcParameters.n = 0;
		}

		/// <summary>
		/// Fills mcParameters.m from index 0 with the first and then the second chosen variable,
		/// and n counts them (1 or 2). A chosen abstract function is swapped in the local lists for
		/// its INTERMEDIATE scalar, so the expression code built on these lists sees it as a
		/// variable. Throws if no variable is chosen or if a name has no entry in numElementList.
		/// </summary>
		private void updateNumericParameters()
		{
			if( mcParameters == null )
				return;

		string firstVarName = comboBoxFirstVar.SelectedIndex > 0 ? comboBoxFirstVar.SelectedItem.ToString()! : string.Empty;
		string secondVarName = comboBoxSecondVar.SelectedIndex > 0 ? comboBoxSecondVar.SelectedItem.ToString()! : string.Empty;
			if( firstVarName.Length == 0 && secondVarName.Length == 0 )
				throw new Exception("Es wurde noch keine Variable ausgewählt!\r\n\r\n");

			// Reset so entries from an earlier call are not counted again.
			mcParameters.n = 0;
			int numPosition = mcParameters.n;
			if (firstVarName.Length > 0)
			{
				mcParameters.m[numPosition] = numElementList.Find( x => string.Compare( x.diffVarScalar.name,firstVarName ) == 0 )!;
				if( mcParameters.m[numPosition] == null )
					throw new Exception( "unerwartete Exception! - 1. Variablenname [" + firstVarName + "] ist weder als Skalar, noch als abstrakte Funktion eingetragen!" );

				mcParameters.n++;

				if( mcParameters.isAbstractFct( numPosition ) )
					if( !localScalarList.Contains( mcParameters.m[numPosition].diffVarScalar ) )
					{
						localScalarList.Add( mcParameters.m[numPosition].diffVarScalar );
						localFctList.Remove( mcParameters.m[numPosition].diffVarAbFct! );
					}
			}

			// The second variable lands at index 1 if a first was set, otherwise at 0; with only
			// "y" chosen, m[0] is y and n is 1.
			numPosition = mcParameters.n;
			if (secondVarName.Length > 0)
			{
				mcParameters.m[numPosition] = numElementList.Find( x => string.Compare( x.diffVarScalar.name,secondVarName ) == 0 )!;
				if( mcParameters.m[numPosition] == null )
					throw new Exception( "unerwartete Exception! - 2. Variablenname [" + secondVarName + "] ist weder als Skalar, noch als abstrakte Funktion eingetragen!" );

				mcParameters.n++;

				if( mcParameters.isAbstractFct( numPosition ) )
					if( !localScalarList.Contains( mcParameters.m[numPosition].diffVarScalar ) )
					{
						localScalarList.Add( mcParameters.m[numPosition].diffVarScalar );
						localFctList.Remove( mcParameters.m[numPosition].diffVarAbFct! );
					}
			}

			// Any abstract function still swapped out from an earlier call but not chosen now is
			// put back into the function list and its scalar removed.
			foreach( MCNumericDerivativeParameters.MCElement numEle in numElementList )
				if( numEle.diffVarAbFct != null )
				{
					bool isUsed = false;
					for( int i = 0; i < mcParameters.n; i++ )
						if( string.Compare( numEle.diffVarAbFct.name,mcParameters.m[i].diffVarScalar.name ) == 0 )
						{
							isUsed = true;
							break;
						}

					if( !isUsed && !localFctList.Contains( numEle.diffVarAbFct ) )
					{
						localScalarList.RemoveAll( x => string.Compare( x.name,numEle.diffVarAbFct.name ) == 0 );
						localFctList.Add( numEle.diffVarAbFct );
					}
				}
		}

		/// <summary>
		/// The swap happens before the parameter dialog opens, so that dialog sees the current
		/// variables; transferBackAbstractFcts afterwards restores the function list.
		/// </summary>
		private void buttonNumericParameters_Click( object sender,RoutedEventArgs e )
		{
			try
			{
				if( questionForCancellation() )
					return;

				updateNumericParameters();

				MCWindowOpFctDiffNumericParameters wdNumerics = new MCWindowOpFctDiffNumericParameters(localScalarList,localMatList,localFctList,mcParameters );
				wdNumerics.ShowDialog();
				transferBackAbstractFcts();
			}
			catch( Exception exc )
			{
				showStdExceptionMessage(exc);
				return;
			}
		}

		private void buttonDefFct_Click( object sender,RoutedEventArgs e )
		{
			try
			{
				if( questionForCancellation() )
					return;

				string fctName = comboBoxFct.SelectedItem == null ? string.Empty : comboBoxFct.SelectedItem.ToString()!;
				MCWindowDefFct windowDefFct = new MCWindowDefFct(localScalarList,localMatList,localFctList,fctName);
				if( windowDefFct != null && windowDefFct.ShowDialog().GetValueOrDefault() )
					fillComboBoxen();
			}
			catch( Exception exc )
			{
				showStdExceptionMessage( exc );
			}
		}

		/// <summary>
		/// Opens the last matrix result in the matrix editor; does nothing if there is none.
		/// </summary>
		private void buttonViewResult_Click( object sender,RoutedEventArgs e )
		{
			try
			{
				if( questionForCancellation() )
					return;

				if( mcMatResult == null )
					return;

				MCWindowDefMatrixData wdMatrixData = new MCWindowDefMatrixData(localScalarList,localMatList,localFctList,mcMatResult!);
				wdMatrixData.ShowDialog();
				wdMatrixData.Dispose();
			}
			catch( Exception exc )
			{
				showStdExceptionMessage( exc );
			}
		}

		/// <summary>
		/// Locks the selectors and the numeric checkbox and shows the wait cursor while a task
		/// runs; the buttons stay enabled and rely on questionForCancellation. It calls
		/// MCTask.resetCtsAndToken on every toggle, and the caller reads MCTask.cancellationToken
		/// after this call.
		/// </summary>
		void dialogIsEnabled( bool isEn )
		{
			comboBoxFct.IsEnabled = isEn;
			comboBoxFirstVar.IsEnabled = isEn;
			comboBoxSecondVar.IsEnabled = isEn;
			checkBoxNumeric.IsEnabled = isEn;
			this.Cursor = isEn ? orgCursor : Cursors.Wait;
			MCTask.resetCtsAndToken();
		}

		/// <summary>
		/// True means the requested action must not go ahead because a task is still active. The
		/// numeric task is checked first, and the &amp;&amp; short-circuit skips the symbolic
		/// question (Q1) when the numeric check already returns true.
		/// </summary>
		private bool questionForCancellation()
		{
			const string Q1 = "Angewählter Vorgang nicht möglich! Symbolische Berechnung dauert noch an!\r\n\r\nSoll die Berechnung abgebrochen werden?";
			if( !MCTask.questionForCancellation( numericActionWorker_Task ) && !MCTask.questionForCancellation( symbolicActionWorker_Task,Q1 ) )
				return false;
			else
				return true;
		}

		/// <summary>
		/// Clears the previous result, checks the target name, and requires at least one variable.
		/// It then starts either the numeric or the symbolic task, depending on the checkbox.
		/// </summary>
		private void buttonAction_Click( object sender,RoutedEventArgs e )
		{
			string firstVarName;
			string secondVarName;

			try
			{
				if( questionForCancellation() )
					return;

				string emsg = string.Empty;
				MCOptions options = MCOptions.getMainOptionElement();

				labelEqualResult.Visibility = Visibility.Hidden;
				buttonViewResult.Visibility = Visibility.Hidden;
				labelViewResult.Visibility = Visibility.Hidden;
				textBoxDerivative.Text = string.Empty;

				mcMatResult = null;

				string targetName = textBoxTarget.Text;
				// An empty target skips validation; the result is then displayed but not stored.
				if( targetName.Length > 0 )
				if( !validationCheck( targetName ) )
				{
					Cursor = orgCursor;
					return;
				}

				firstVarName = comboBoxFirstVar.SelectedIndex > 0 ? comboBoxFirstVar.SelectedItem.ToString()! : string.Empty;
				secondVarName = comboBoxSecondVar.SelectedIndex > 0 ? comboBoxSecondVar.SelectedItem.ToString()! : string.Empty;
				if( firstVarName.Length == 0 && secondVarName.Length == 0 )
					throw new Exception("Es wurde noch keine Variable ausgewählt!\r\n\r\n");

				// A chosen scalar for which isFixValue is true gets setToUsableVariable in the
				// local list before deriving; the change stays there and reaches the caller on
				// Apply or OK.
				if( firstVarName.Length > 0 )
				{
					MCScalar? sc = localScalarList.Find( x => string.Compare( x.name,firstVarName ) == 0 );
					if( sc != null && sc.isFixValue() )
					{
						sc.setToUsableVariable();
					}
				}
				if( secondVarName.Length > 0 )
				{
					MCScalar? sc = localScalarList.Find( x => string.Compare( x.name,secondVarName ) == 0 );
					if( sc != null && sc.isFixValue() )
					{
						sc.setToUsableVariable();
					}
				}

				if( checkBoxNumeric.IsChecked.GetValueOrDefault( false ) )     // numerics - calculations are possible
				{
					// The swap must precede the MCExpressionSimplify below, which is built on the
					// local lists.
					updateNumericParameters();

					MCNumericObjPassed objPassed = new MCNumericObjPassed();
					objPassed.fctStr = MCExpression.prepareForProcessing( textBoxFct.Text );
					objPassed.targetName = targetName;
					objPassed.mcExpressionSimplify = new MCExpressionSimplify( localScalarList,localMatList,localFctList );

					// Disabled before starting so the selections cannot change mid-calculation.
					this.dialogIsEnabled( false );
                    numericActionWorker_Task = Task.Factory.StartNew( () => { numericActionWorker( objPassed ); },MCTask.cancellationToken );
				}
				else          // no numerics - calculations are not possible
				{
					MCSymbolicObjPassed objPassed = new MCSymbolicObjPassed();
					objPassed.fctStr = MCExpression.prepareForProcessing( textBoxFct.Text );
					objPassed.targetName = targetName;
					objPassed.mcExpressionSimplify = new MCExpressionSimplify( localScalarList,localMatList,localFctList );

					objPassed.firstVarName = firstVarName;
					objPassed.secondVarName = secondVarName;

					this.dialogIsEnabled( false );
					symbolicActionWorker_Task = Task.Factory.StartNew( () => { symbolicActionWorker(objPassed); },MCTask.cancellationToken);
				}
			}
			catch( Exception exc )
			{
				showStdExceptionMessage( exc );
				dialogIsEnabled( true );
				// updateNumericParameters may already have swapped abstract functions when the
				// exception was thrown, so they are restored here.
				if( checkBoxNumeric.IsChecked.GetValueOrDefault(false) )
					transferBackAbstractFcts();
				return;
			}
		}

		/// <summary>
		/// Runs on the UI thread via Dispatcher.Invoke. It re-enables the dialog and restores
		/// abstract functions first, so the later fillComboBoxen sees the restored lists. A matrix
		/// result is offered through the view button; otherwise d_result is shown as a number. With
		/// a non-empty valid target, the result is placed in the local lists and the selectors are
		/// rebuilt.
		/// </summary>
		void showNumericActionWorkerResult( MCNumericObjPassed objPassed )
		{
			 try
			 {
				dialogIsEnabled( true );
				transferBackAbstractFcts();

                MCOptions options = MCOptions.getMainOptionElement();

				MCSymTab? r2 = objPassed.r2;
				string targetName = objPassed.targetName!;
				MCDerivative.MCDerivativeReturnCode rc = objPassed.rc;

				if( rc == MCDerivative.MCDerivativeReturnCode.NO_ERROR )
				{
					// r2 is non-null only when the expression contained a matrix; null means the
					// scalar path that filled d_result.
					if( r2 != null && r2.id == MCSymTab.MCExprId.MCMatrix )
					{
						buttonViewResult.Visibility = Visibility.Visible;
						labelEqualResult.Visibility = Visibility.Visible;
						textBoxDerivative.Text = "Das Ergebnis ist eine Matrix.\nZur Ansicht drücken Sie den Ansichts-Button!";
						mcMatResult = objPassed.A!;
						mcMatResult.name = targetName;

						if( targetName.Length > 0 )
						if( MCVarious.validationCheck( localScalarList,localMatList,localFctList,mcMatResult ) )
						{
							MCVarious.placeMCMatInList( localScalarList,localMatList,localFctList,mcMatResult );
							fillComboBoxen();
						}
					}
					else if( r2 == null || r2.isScalar() )
					{
						MCScalar sc = new MCScalar( targetName,objPassed.d_result );
						textBoxDerivative.Text = sc.getValueAsStringToShow( MCOptions.MCPrecision.DISPLAY );

						labelEqualResult.Visibility = Visibility.Visible;
						labelViewResult.Visibility = Visibility.Visible;
						labelViewResult.Content = sc.getValueAsStringToShow( MCOptions.MCPrecision.DISPLAY );

						if( targetName.Length > 0 )
						if( MCVarious.validationCheck( localScalarList,localMatList,localFctList,sc ) )
						{
							MCVarious.placeMCScalarInList( localScalarList,localMatList,localFctList,sc );
							fillComboBoxen();
						}
					}
				}
				else if( rc == MCDerivative.MCDerivativeReturnCode.EXCEPTION )
				{
					MessageBox.Show( objPassed.excStr!,"Exception!" );
					textBoxDerivative.Text = "kein Ergebnis!";
				}
				else
				{
					MessageBox.Show( "Die Ableitungs-Methode ist mit einem Fehlercode zurückgekommen!:\r\n[rc = " + rc.ToString() + "]","Fehler!" );
					textBoxDerivative.Text = "kein Ergebnis!";
				}
			 }
			 catch( Exception exc )
			 {
				showStdExceptionMessage( exc );
				textBoxDerivative.Text = "kein Ergebnis!";
			 }
		}

		/// <summary>
		/// A string derivative becomes a function named after the target and is also evaluated
		/// once; if that evaluation gives a scalar, its value is shown beside it. A matrix
		/// derivative is handled like the numeric matrix case.
		/// </summary>
		void showSymbolicActionWorkerResult( MCSymbolicObjPassed objPassed )
		{
			bool funcWasCreated = false;
			try
			{
				dialogIsEnabled(true);

				MCOptions options = MCOptions.getMainOptionElement();

				MCSymTab? r2 = objPassed.r2!;
				string targetName = objPassed.targetName!;
				string firstVarName = objPassed.firstVarName!;
				string secondVarName = objPassed.secondVarName!;
				MCExpressionDerivative.MCDerResult mcDerResult = objPassed.mcDerResult!;
				MCDerivative.MCDerivativeReturnCode rc = objPassed.rc;

				if( rc == MCDerivative.MCDerivativeReturnCode.NO_ERROR )
				{
					if( mcDerResult.isString() )
					{
						textBoxDerivative.Text = mcDerResult.str;
						MCFct f = new MCFct( targetName,mcDerResult.str! );

						if( targetName.Length > 0 )
						if( MCVarious.validationCheck( localScalarList,localMatList,localFctList,f ) )
						{
							MCVarious.placeMCFctInList( localScalarList,localMatList,localFctList,f );
							fillComboBoxen();
						}

						// funcWasCreated is true only during the evaluation below; an exception
						// from it is swallowed, leaving the derivative text shown and the function
						// stored.
						funcWasCreated = true;

						MCSymTab newTab = new MCExpressionEval( objPassed.mcExpressionSimplify ).eval( mcDerResult.str! );
						if( newTab.isScalar() )
						{
							labelEqualResult.Visibility = Visibility.Visible;
							labelViewResult.Visibility = Visibility.Visible;
							labelViewResult.Content = newTab.mcScalar!.getValueAsStringToShow( MCOptions.MCPrecision.DISPLAY );
						}

						funcWasCreated = false;        // needed by the 'catch'-case following
					}
					else if( mcDerResult.isMatrix() )
					{
						buttonViewResult.Visibility = Visibility.Visible;
						labelEqualResult.Visibility = Visibility.Visible;
						textBoxDerivative.Text = "Das Ergebnis ist eine Matrix.\nZur Ansicht drücken Sie den Ansichts-Button!";
						mcMatResult = mcDerResult.mcMat!;
						mcMatResult.name = targetName;

						if( targetName.Length > 0 )
						if( MCVarious.validationCheck( localScalarList,localMatList,localFctList,mcMatResult ) )
						{
							MCVarious.placeMCMatInList( localScalarList,localMatList,localFctList,mcMatResult );
							fillComboBoxen();
						}
					}
				}
				else if( rc == MCDerivative.MCDerivativeReturnCode.EXCEPTION )
				{
					MessageBox.Show( objPassed.excStr!,"Exception!" );
					textBoxDerivative.Text = "kein Ergebnis!";
				}
				else
				{
					MessageBox.Show( "Die Ableitungs-Methode ist mit einem Fehlercode zurückgekommen!:\r\n[rc = " + rc.ToString() + "]","Fehler!" );
					textBoxDerivative.Text = "kein Ergebnis!";
				}
			}
			catch( Exception exc )
			{
				if( !funcWasCreated )
				{
					showStdExceptionMessage( exc );
					textBoxDerivative.Text = "kein Ergebnis!";
				}
			}
		}

		/// <summary>
		/// Typed delegates let the method groups be cast for Dispatcher.Invoke, which takes a
		/// Delegate.
		/// </summary>
		private delegate void showNumericActionWorkerResultDelegate(MCNumericObjPassed objPassed);
		private delegate void showSymbolicActionWorkerResultDelegate(MCSymbolicObjPassed objPassed);

		/// <summary>
		/// Runs on a pool thread. The expression is simplified only if it contains a matrix. A
		/// matrix goes to doNumericDerivativeCalculation through mcParameters.mcMat and fills A;
		/// otherwise the simplified text is wrapped as function "FctToDerive" and fills d_result.
		/// Every path, including exceptions, ends with Dispatcher.Invoke, so the dialog is always
		/// re-enabled.
		/// </summary>
		private void numericActionWorker( object obj_para )      // called in local task numericActionWorker_Task
		{
			MCNumericObjPassed objPassed = (MCNumericObjPassed)obj_para;

			try
			{
                string exprStr = objPassed.fctStr!;
				MCExpressionSimplify mcExpressionSimplify = objPassed.mcExpressionSimplify!;

				MCExpressionEval mcExpressionEval = new MCExpressionEval(mcExpressionSimplify);
				// For "sin(x)" containsMatrix is false, checkingTab stays null, and the original
				// text is derived as a scalar function.
				MCSymTab? checkingTab = mcExpressionSimplify.containsMatrix(exprStr) ? mcExpressionSimplify.simplify(exprStr) : null;
				string simplified = checkingTab == null ? exprStr : checkingTab.simplified_Str;

				objPassed.r2 = checkingTab;

				if( checkingTab != null && checkingTab.isMatrix() )
				{
					mcParameters.mcMat = checkingTab.mcMat!;
					mcParameters.mcFct = null;
					objPassed.rc = MCDerivative.doNumericDerivativeCalculation( mcExpressionEval,mcParameters,out objPassed.A );
				}
				else if( checkingTab == null || checkingTab.isScalar() )
				{
					mcParameters.mcMat = null;
					mcParameters.mcFct = new MCFct( "FctToDerive",simplified );
					objPassed.rc = MCDerivative.doNumericDerivativeCalculation( mcExpressionEval,mcParameters,out objPassed.d_result );
				}
				else
				{
					objPassed.rc = MCDerivative.MCDerivativeReturnCode.EXCEPTION;
					objPassed.excStr = "Die Funktion ist weder eine Skalare Funktion noch wird eine Matrix berechnet!";
				}
			}
			catch( Exception exc )
			{
				// A cancellation through the token becomes ABORTBYUSER; any other exception
				// becomes EXCEPTION with its message.
				objPassed.rc = MCTask.isOperationCanceledException( exc ) ? MCDerivative.MCDerivativeReturnCode.ABORTBYUSER : MCDerivative.MCDerivativeReturnCode.EXCEPTION;
				objPassed.excStr = exc.Message;
			}

			Dispatcher.Invoke( (showNumericActionWorkerResultDelegate) showNumericActionWorkerResult,objPassed );    // marshalling actions back to WPF UI GUI
		}

		/// <summary>
		/// Runs on a pool thread. With both variables it calls deriveTwice, otherwise derive with
		/// the one chosen. A matrix-valued expression uses the mcMat overload, and the outcome goes
		/// back through Dispatcher.Invoke.
		/// </summary>
		private void symbolicActionWorker( object obj_para )      // called in local task symbolicActionWorker_Task
		{
			MCSymbolicObjPassed objPassed = (MCSymbolicObjPassed)obj_para;

			try
			{
                string strToDerive = objPassed.fctStr!;
				MCExpressionSimplify mcExpressionSimplify = objPassed.mcExpressionSimplify!;
				MCExpressionEval mcExpressionEval = new MCExpressionEval(mcExpressionSimplify);

				MCSymTab? checkingTab = mcExpressionSimplify.containsMatrix(strToDerive) ? mcExpressionSimplify.simplify(strToDerive) : null;
				string simplified = checkingTab == null ? strToDerive : checkingTab.simplified_Str;
				string firstVarName = objPassed.firstVarName!;
				string secondVarName = objPassed.secondVarName!;

				objPassed.r2 = checkingTab;

				// Preset to NO_ERROR; only the error branches or the catch change it.
				objPassed.rc = MCDerivative.MCDerivativeReturnCode.NO_ERROR;

				MCExpressionDerivative derive = new MCExpressionDerivative(mcExpressionSimplify);
				if( firstVarName.Length > 0 && secondVarName.Length > 0 )
				{
					if( checkingTab == null || checkingTab.isScalar() )
					{
						objPassed.mcDerResult = derive.deriveTwice(simplified,firstVarName,secondVarName,true,true);
					}
					else if( checkingTab != null && checkingTab.isMatrix() )
					{
						objPassed.mcDerResult = derive.deriveTwice(checkingTab.mcMat!,firstVarName,secondVarName,true,true);
					}
					else   // Error in String checking
					{
						objPassed.rc = MCDerivative.MCDerivativeReturnCode.EXCEPTION;
						objPassed.excStr = "Die Funktion ist weder eine skalare Funktion noch wird eine Matrix berechnet!";
					}
				}
				else
				{
					// With only "y" chosen, firstVarName becomes "y" and the derivative is taken
					// with respect to y.
					if( secondVarName.Length > 0 )
						firstVarName = secondVarName;

					if( checkingTab == null || checkingTab.isScalar() )
					{
						objPassed.mcDerResult = derive.derive(simplified,firstVarName,true,true);
					}
					else if( checkingTab != null && checkingTab.isMatrix() )
					{
						objPassed.mcDerResult = derive.derive(checkingTab.mcMat!,firstVarName,true,true);
					}
					else   // Error in String checking
					{
						objPassed.rc = MCDerivative.MCDerivativeReturnCode.EXCEPTION;
						objPassed.excStr = "Die Funktion ist weder eine skalare Funktion noch wird eine Matrix berechnet!";
					}
				}
			 }
			 catch( Exception exc )
			 {
				objPassed.rc = MCTask.isOperationCanceledException( exc ) ? MCDerivative.MCDerivativeReturnCode.ABORTBYUSER : MCDerivative.MCDerivativeReturnCode.EXCEPTION;
				objPassed.excStr = exc.Message;
			 }

			Dispatcher.Invoke( (showSymbolicActionWorkerResultDelegate) showSymbolicActionWorkerResult,objPassed );    // marshalling actions back to WPF UI GUI
		}

		/// <summary>
		/// Replaces the caller's contents with copies, so later local edits do not reach the caller
		/// until the next Apply or OK; dialogDataChanged records that the caller was changed.
		/// </summary>
		private void buttonApply_Click( object sender,RoutedEventArgs e )
		{
		try
		{
			if( questionForCancellation() )
				return;

			pOrgFctList.Clear();
			pOrgMatList.Clear();
			pOrgScalarList.Clear();

			foreach( MCFct f in localFctList )
				pOrgFctList.Add( f.getCopy() );

			foreach( MCMat m in localMatList )
				pOrgMatList.Add( m.getCopy() );

			foreach( MCScalar sc in localScalarList )
				pOrgScalarList.Add( sc.getCopy() );

			dialogDataChanged = true;
		}
		catch( Exception exc )
		{
			showStdExceptionMessage( exc );
		}
		}

		/// <summary>
		/// Discards the local work; DialogResult is true only if Apply ran earlier, because those
		/// changes are already in the caller's lists.
		/// </summary>
		private void buttonCancel_Click( object sender,RoutedEventArgs e )
		{
		try
		{
			if( questionForCancellation() )
				return;

			localFctList.Clear();
			localMatList.Clear();
			localScalarList.Clear();
			numElementList.Clear();

			DialogResult = dialogDataChanged;
			Close();
		}
		catch( Exception exc )
		{
			showStdExceptionMessage( exc );
		}
		}

		/// <summary>
		/// Hands the local objects themselves, not copies, to the caller's lists and then empties
		/// the local lists, so afterwards only the caller holds them.
		/// </summary>
		private void buttonOk_Click( object sender,RoutedEventArgs e )
		{
		try
		{
			if( questionForCancellation() )
				return;

			pOrgFctList.Clear();
			pOrgMatList.Clear();
			pOrgScalarList.Clear();

			foreach( MCFct f in localFctList )
				pOrgFctList.Add( f );

			foreach( MCMat m in localMatList )
				pOrgMatList.Add( m );

			foreach( MCScalar sc in localScalarList )
				pOrgScalarList.Add( sc );

			localFctList.Clear();
			localMatList.Clear();
			localScalarList.Clear();
			numElementList.Clear();

			DialogResult = true;
			Close();
		}
		catch( Exception exc )
		{
			showStdExceptionMessage( exc );
		}
		}

		/// <summary>
		/// F1 opens the help index at "Differenzieren"; Escape behaves like the Cancel button.
		/// </summary>
		private void Window_KeyDown(object sender,KeyEventArgs e)
		{
			if(e.Key == Key.F1)
		    {
			    System.Windows.Forms.Help.ShowHelp(null,"MCAnaHelp.chm",System.Windows.Forms.HelpNavigator.KeywordIndex,"Differenzieren");
			    return;
		    }
			if( e.Key == Key.Escape )
				buttonCancel_Click(sender,null!);
		}

		/// <summary>
		/// Closing is refused while questionForCancellation reports an active task. DialogResult
		/// becomes true if Apply ran, so the caller is told of changes even when the window is
		/// closed without OK.
		/// </summary>
		private void Window_Closing(object sender,CancelEventArgs e)
		{
		try
		{
			if( questionForCancellation() )
			{
				e.Cancel = true;
				return;
			}

			if( dialogDataChanged )
				DialogResult = true;
		}
		catch( Exception exc )
		{
			showStdExceptionMessage(exc);
			return;
		}
		}
	} // public partial class MCWindowOpFctDiff
} // namespace MCAnalysis
