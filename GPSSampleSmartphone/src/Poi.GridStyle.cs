/*
 * Builds a DataGrid table style for Poi arrays with four text columns (Lat_, Long_, Name and
 * Rowid), shown in the order they are added. Each column gets a base width of 60 passed with the
 * supplied dpi to Core.ResolutionScale, and shows "N/A" for null values.
 */
using System.Data.SqlServerCe;
using System.Windows.Forms;

namespace GPSSampleSmartphone
{  	
	public partial class Poi
	{	
        public static DataGridTableStyle GridStyle ( int dpi )
        {
            DataGridTableStyle ts = new DataGridTableStyle
                                        {
                                            MappingName = "Poi[]"
                                        }; //"Poi[]" required to be set for SmartPhone
            // The same colstyle variable is given a fresh DataGridTextBoxColumn for each column.
            // Each MappingName names the Poi property whose value that column binds to.
            DataGridColumnStyle colstyle = (new DataGridTextBoxColumn()); 
		    colstyle.MappingName = "Lat_";
            colstyle.HeaderText = "Lat_";
            colstyle.Width = Core.ResolutionScale(60, dpi );
            colstyle.NullText = "N/A";
			ts.GridColumnStyles.Add( colstyle );
 	        
            colstyle = (new DataGridTextBoxColumn()); 
		    colstyle.MappingName = "Long_";
            colstyle.HeaderText = "Long_";
            colstyle.Width = Core.ResolutionScale(60, dpi );
            colstyle.NullText = "N/A";
			ts.GridColumnStyles.Add( colstyle );
 	        
            colstyle = (new DataGridTextBoxColumn()); 
		    colstyle.MappingName = "Name";
            colstyle.HeaderText = "Name";
            colstyle.Width = Core.ResolutionScale(60, dpi );
            colstyle.NullText = "N/A";
			ts.GridColumnStyles.Add( colstyle );
 	        
            colstyle = (new DataGridTextBoxColumn()); 
		    colstyle.MappingName = "Rowid";
            // Only this column's header differs from its mapping name: the property Rowid is shown
            // as "ROWID".
            colstyle.HeaderText = "ROWID";
            colstyle.Width = Core.ResolutionScale(60, dpi );
            colstyle.NullText = "N/A";
			ts.GridColumnStyles.Add( colstyle );
 	        
 			colstyle.Dispose();
 	        return ts;
        }
	}
}
