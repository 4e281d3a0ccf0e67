<?xml version="1.0"?>
<!-- Stand-in for Sandcastle's AddFriendlyFilenames.xsl: gives each api a file name made from its
     id, with the characters a file system may refuse replaced by '_'. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="@*|node()"><xsl:copy><xsl:apply-templates select="@*|node()"/></xsl:copy></xsl:template>
  <xsl:template match="api">
    <api file="{translate(@id, ':#`()@,{}[]*', '____________')}"><xsl:apply-templates select="@*|node()"/></api>
  </xsl:template>
</xsl:stylesheet>
