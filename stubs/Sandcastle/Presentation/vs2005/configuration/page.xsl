<?xml version="1.0"?>
<!-- Stand-in for the vs2005 presentation's page: renders one topic (its api, its documentation
     comment and the apis it holds) as an HTML page. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html"/>
  <xsl:template match="/topic">
    <html>
      <head><title><xsl:value-of select="api/@name"/></title><xsl:call-template name="style"/></head>
      <body>
        <h1><xsl:value-of select="api/@name"/></h1>
        <xsl:for-each select="member/*"><p class="{name()}"><b><xsl:value-of select="@name"/></b><xsl:text> </xsl:text><xsl:value-of select="."/></p></xsl:for-each>
        <ul><xsl:for-each select="children/api"><li><a href="{@file}.htm"><xsl:value-of select="@name"/></a></li></xsl:for-each></ul>
      </body>
    </html>
  </xsl:template>
  <xsl:template name="style">
    <style>body { font-family: Verdana; } h1 { background: #003399; color: white; padding: 4px; }</style>
  </xsl:template>
</xsl:stylesheet>
