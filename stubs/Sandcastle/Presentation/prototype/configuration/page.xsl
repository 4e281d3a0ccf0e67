<?xml version="1.0"?>
<!-- Stand-in for the prototype presentation's page: the vs2005 page in prototype's look. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="../../vs2005/configuration/page.xsl"/>
  <xsl:template name="style">
    <style>body { font-family: Georgia; background: #f5f5dc; } h1 { border-bottom: 2px solid #8b4513; }</style>
  </xsl:template>
</xsl:stylesheet>
