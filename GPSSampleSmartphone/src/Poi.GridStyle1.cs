/*
 * Builds a single-column DataGrid style for Poi arrays that shows only Name. The column has a base
 * width of 170, scaled for the given dpi through Core.ResolutionScale, and shows "N/A" for null
 * names.
 */
using System.Data.SqlServerCe;
using System.Windows.Forms;

namespace GPSSampleSmartphone
{  	
	public partial class Poi
	{	
        public static DataGridTableStyle GridStyle1 ( int dpi )
        {
            DataGridTableStyle ts = new DataGridTableStyle
                                        {
                                            MappingName = "Poi[]"
                                        }; //"Poi[]" required to be set for SmartPhone
            DataGridColumnStyle colstyle = (new DataGridTextBoxColumn()); 
		    colstyle.MappingName = "Name";
            colstyle.HeaderText = "Name";
            colstyle.Width = Core.ResolutionScale(170, dpi );
            colstyle.NullText = "N/A";
			ts.GridColumnStyles.Add( colstyle );
 	        
 			colstyle.Dispose();
 	        return ts;
        }
	}
}
