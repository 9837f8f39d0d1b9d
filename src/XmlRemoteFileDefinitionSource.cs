/*
 * Builds remote file definitions from an XML file and fills in each one's bundled version.
 * GetRemoteDefinitions reads and parses the definition text with RemoteFileXmlHelper. It then sets
 * BundledVersion in the mode the constructor chose: from a second XML of name-to-version pairs,
 * from one constant for every file, or copied from each file's own remote version.
 */
using System.Collections.Generic;
using LitJson;
using System.Linq;
using FyberPlugin;

public class XmlRemoteFileDefinitionSource: RemoteFileDefinitionSource {
 	
	// -- SOURCE DEFINITION --
	public enum BundledVersionRecognision {
		ConstantValue,
		ReadFromSeparateXml,
		SameAsRemoteVersion
	}

	private string definitionSource;
	private string bundledSource;
	
	// -- RECOGNISION --
	private int bundledVersion;
	private BundledVersionRecognision bundledVersionRecognision;
	
	public XmlRemoteFileDefinitionSource(string definitionSource, string bundledSource) {
		this.definitionSource = definitionSource;
		this.bundledSource = bundledSource;
		
		bundledVersion = -2;
		bundledVersionRecognision = BundledVersionRecognision.ReadFromSeparateXml;
	}
		
	public XmlRemoteFileDefinitionSource(string definitionSource, int bundledVersion) {
		this.definitionSource = definitionSource;
		this.bundledSource = null;
		
		this.bundledVersion = bundledVersion;
		bundledVersionRecognision = BundledVersionRecognision.ConstantValue;
	}
	
	public XmlRemoteFileDefinitionSource(string definitionSource) {
		this.definitionSource = definitionSource;
		this.bundledSource = null;
		
		bundledVersionRecognision = BundledVersionRecognision.SameAsRemoteVersion;
	}
	
	public override List<RemoteFileDefinition> GetRemoteDefinitions() {
		
		string definitionXml = FileHelper.ReadAllText(definitionSource);
		// The bundled XML is read and parsed only when a bundled path was given, which only the
		// two-string constructor does; otherwise the map is empty.
		string bundledXml = (this.bundledSource != null) ? FileHelper.ReadAllText(this.bundledSource) : null;
	
		List<RemoteFileDefinition> definitions = RemoteFileXmlHelper.ParseFileDefinitionsFromXml(definitionXml);
		Dictionary<string, int> bundledVersions = (this.bundledSource != null) ? RemoteFileXmlHelper.ParseBundledXml(bundledXml) : new Dictionary<string, int>();
		
		if(bundledVersionRecognision == BundledVersionRecognision.ReadFromSeparateXml) {
		
			for(int i = 0; i < definitions.Count; ++i) {
				// Files missing from the bundled XML keep whatever BundledVersion the parser gave
				// them.
				if(bundledVersions.ContainsKey(definitions[i].FileName)) {
					definitions[i].BundledVersion = bundledVersions[definitions[i].FileName];
				}
			}
			
		} else if(bundledVersionRecognision == BundledVersionRecognision.ConstantValue) { 
		
			// read all from the same value
			for(int i = 0; i < definitions.Count; ++i) {
				// Example: constructed with 3, every definition gets BundledVersion 3, so
				// LocalVersion is 3 for any file not yet downloaded.
				definitions[i].BundledVersion = this.bundledVersion;
			}
			
		} else if(bundledVersionRecognision == BundledVersionRecognision.SameAsRemoteVersion) {
		
			for(int i = 0; i < definitions.Count; ++i) {
				// With a non-negative remote version, a file that was never downloaded then
				// reports UpToDate.
				definitions[i].BundledVersion = definitions[i].RemoteVersion;
			}
			
		}
		
		return definitions;
	}
}
